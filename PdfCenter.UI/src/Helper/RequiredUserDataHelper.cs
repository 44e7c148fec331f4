using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Cloud;
using PdfCenter.UI.View.Modal.Prompt;
using PdfCenter.UI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Helper which handles required user data.
    /// </summary>
    /// <seealso cref="PdfCenter.UI.Helper.IRequiredUserDataHelper" />
    public class RequiredUserDataHelper : IRequiredUserDataHelper
    {
        /// <summary>
        /// The logger is named after the declaring type so its entries can be filtered per class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IUserDataService _userDataService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequiredUserDataHelper"/> class.
        /// </summary>
        /// <param name="userDataService">The user data service.</param>
        public RequiredUserDataHelper(IUserDataService userDataService)
        {
            _userDataService = userDataService;
        }

        /// <summary>
        /// Notifies the UI that user input is necessary (via UserDataCompletionView).
        /// </summary>
        public event EventHandler<EventArgs> UploadFallbackValuesNeeded;

        /// <summary>
        /// Gets the requirements for the user file.
        /// </summary>
        /// <value>
        /// The requirements.
        /// </value>
        public Dictionary<string, bool> Requirements { get; } = new Dictionary<string, bool>()
        {
            {"DealerCode", true}
        };

        /// <summary>
        /// Gets the fallback data for user input required fields (asynchronous).
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>Rechanged <see cref="BaseFileModel"/> model including user input selection.</returns>
        public async Task<BaseFileModel> GetFallbackDataForRequiredFields(BaseFileModel model)
        {
            Logger.Trace("Enter method GetFallbackDataForRequiredFields");

            // A document that already passes the required-field check returns unchanged, and
            // neither the dialog nor the session values are touched.
            if (model.CheckDocumentOnRequiredFields(out _))
            {
                // No missing data.
                return model;
            }

            // Session values are used only when the session flag is set and they carry a dealer
            // code; otherwise the user is asked.
            if (WorkshopValuesSingleton.Instance.UseWorkshopValuesInSession == false ||
                !ValidateFallbackDataFromUser(WorkshopValuesSingleton.Instance))
            {
                // Notify the UI that user input is necessary (via UserDataCompletionView (modal window)).
                RaiseFallbackValuesNeededEvent();
                // The dialog is shown on the UI thread through the dispatcher. If there is no
                // dispatcher, the result is null and is treated as invalid input.
                UserDataCompletionViewModel userInput =
                    Application.Current.Dispatcher?.Invoke(() => ShowDataCompletionView(model));
                if (userInput != null && ValidateFallbackDataFromUser(userInput))
                {
                    // Data looks valid.
                    if (userInput.WorkshopValuesAreValidInSession)
                    {
                        // The values are kept for the session only when the user asks for this, so
                        // later documents skip the dialog.
                        SaveAndUseWorkshopValuesInSession(userInput);
                    }

                    // The first overload takes the dialog input. The second takes the persisted
                    // session values.
                    return UpdateDiagnosisFileWithFallbackData(model, userInput);
                }

                // Data is invalid, retry.
                return await GetFallbackDataForRequiredFields(model);
            }

            // Path used when valid session values exist: the dealer code is applied without
            // showing a dialog.
            return UpdateDiagnosisFileWithFallbackData(model, WorkshopValuesSingleton.Instance);
        }

        /// <summary>
        /// Raises the fallback values needed event.
        /// </summary>
        private void RaiseFallbackValuesNeededEvent()
        {
            Logger.Trace("enter RaiseFallbackValuesNeededEvent");
            UploadFallbackValuesNeeded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Saves the and use workshop values in session.
        /// </summary>
        /// <param name="userInput">The user input.</param>
        private void SaveAndUseWorkshopValuesInSession(UserDataCompletionViewModel userInput)
        {
            Logger.Trace("Enter method SaveAndUseWorkshopValuesInSession");
            // Replaces the session values with the flag set to true and the entered dealer code.
            WorkshopValuesSingleton.Initialize(true, userInput.FallbackDealerWorkshopId);
        }

        /// <summary>
        /// Shows the data completion view.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The view model holding the user input.</returns>
        private UserDataCompletionViewModel ShowDataCompletionView(BaseFileModel model)
        {
            Logger.Trace("Enter method ShowDataCompletionView");
            var userInput = new UserDataCompletionViewModel(model.DealerCode);
            var dialog = new UserDataCompletionView();
            dialog.SetViewModel(userInput);
            // Blocks until the dialog closes. The view model is returned even if the user cancels,
            // so the caller must validate it.
            dialog.ShowDialog();
            return userInput;
        }

        /// <summary>
        /// Updates the diagnosis file with fallback data.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="userInput">The user input.</param>
        /// <returns>A changed <see cref="BaseFileModel"/> model with user data.</returns>
        private BaseFileModel UpdateDiagnosisFileWithFallbackData(BaseFileModel model, UserDataCompletionViewModel userInput)
        {
            Logger.Trace("Enter method UpdateDiagnosisFileWithFallbackData (dialog)");
            model.UpdateDealerCode(userInput.FallbackDealerWorkshopId);
            return model;
        }

        /// <summary>
        /// Updates the diagnosis file with fallback data.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="userInput">The user input.</param>
        /// <returns>A changed <see cref="BaseFileModel"/> model with user data.</returns>
        private BaseFileModel UpdateDiagnosisFileWithFallbackData(BaseFileModel model, WorkshopValuesSingleton userInput)
        {
            Logger.Trace("Enter method UpdateDiagnosisFileWithFallbackData (persisted)");
            model.UpdateDealerCode(userInput.DealerCode);
            return model;
        }

        /// <summary>
        /// Validates the fallback data from user input.
        /// </summary>
        /// <param name="userInput">The user input.</param>
        /// <returns>If the workshop values are valid.</returns>
        private bool ValidateFallbackDataFromUser(UserDataCompletionViewModel userInput)
        {
            Logger.Trace("Enter method ValidateFallbackDataFromUser (dialog)");

            var missingFields = new List<string>();

            // Only null or empty counts as missing here; a whitespace-only id passes, unlike the
            // inspector checks.
            if (string.IsNullOrEmpty(userInput.FallbackDealerWorkshopId))
            {
                missingFields.Add("DealerCode");
            }

            return !missingFields.Any();
        }

        /// <summary>
        /// Validates the fallback data from user input.
        /// </summary>
        /// <param name="userInput">The user input.</param>
        /// <returns>
        /// If the workshop values are valid.
        /// </returns>
        private bool ValidateFallbackDataFromUser(WorkshopValuesSingleton userInput)
        {
            Logger.Trace("Enter method ValidateFallbackDataFromUser (persisted)");

            var missingFields = new List<string>();

            if (string.IsNullOrEmpty(userInput.DealerCode))
            {
                missingFields.Add("DealerCode");
            }

            return !missingFields.Any();
        }
    }
}
