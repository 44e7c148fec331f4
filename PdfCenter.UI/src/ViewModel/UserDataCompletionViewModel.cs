/*
 * Holds a fallback dealer workshop id, starting from a dealer code read from a diagnosis file, and
 * a session validity flag. Both setters notify bindings.
 */
namespace PdfCenter.UI.ViewModel
{
    using System.Linq.Expressions;
    using PdfCenter.UI.Base;

    public class UserDataCompletionViewModel : Notifier
    {
        #region Fields

        #region Fields

        private string _fallbackDealerWorkshopId;
        private bool _workshopValuesAreValidInSession;

        #endregion Fields

        #endregion Fields

        #region Construction

        public UserDataCompletionViewModel(string diagnosisFileDealerCode)
        {
            _fallbackDealerWorkshopId = diagnosisFileDealerCode;
            // Fixed at construction: an empty or null code gives false, and later edits of
            // FallbackDealerWorkshopId do not change this flag.
            FieldsPrePopulated = !string.IsNullOrEmpty(_fallbackDealerWorkshopId);
        }

        #endregion Construction

        #region Properties

        public string FallbackDealerWorkshopId
        {
            get => _fallbackDealerWorkshopId;
            set
            {
                _fallbackDealerWorkshopId = value;
                RaisePropertyChanged(() => FallbackDealerWorkshopId);
            }
        }

        public bool FieldsPrePopulated { get; }

        /// <summary>
        /// Only stored and announced here; nothing in this class derives it from the workshop id.
        /// </summary>
        public bool WorkshopValuesAreValidInSession
        {
            get => _workshopValuesAreValidInSession;
            set
            {
                _workshopValuesAreValidInSession = value;
                RaisePropertyChanged(() => WorkshopValuesAreValidInSession);
            }
        }

        #endregion Properties
    }
} // namespace PdfCenter.UI.ViewModel
