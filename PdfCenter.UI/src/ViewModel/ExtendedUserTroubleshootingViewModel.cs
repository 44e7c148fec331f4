/*
 * Exposes a command that starts a support contact through ContactSupportHelper. The remaining
 * troubleshooting behaviour comes from the base class.
 */
namespace PdfCenter.UI.ViewModel
{
    using System.Diagnostics.CodeAnalysis;

    using GalaSoft.MvvmLight.Command;

    using Helper;

    [ExcludeFromCodeCoverage]
    [SuppressMessage("Minor Code Smell", "S1075:URIs should not be hardcoded", Justification = "Not possible via resource file in this case")]
    public class ExtendedUserTroubleshootingViewModel : BaseUserTroubleshootingViewModel
    {
        private RelayCommand _contactSupportCommand;

        /// <summary>
        /// Created on first read and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public RelayCommand ContactSupportCommand => _contactSupportCommand ?? (_contactSupportCommand = new RelayCommand(OnContactSupport));

        /// <summary>
        /// Builds a new helper on every invocation, passing null to its constructor.
        /// </summary>
        private void OnContactSupport()
        {
            var supportHelper = new ContactSupportHelper(null);
            supportHelper.ContactSupport();
        }
    }
}
