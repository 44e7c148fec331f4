/*
 * Holds the cloud service picked in a selection view; the value is seeded lazily from the current
 * user settings and raises a change notification when set.
 */
using PdfCenter.Domain;
using PdfCenter.UI.Base;
using PdfCenter.Domain.Model.Enum;



namespace PdfCenter.UI.ViewModel
{
    public class CloudProviderSelectionViewModel: Notifier
    {
        private CloudService _selectedCloudService;
        private UserSettingsSingleton _userSettings;

        public CloudProviderSelectionViewModel(UserSettingsSingleton userSettingsSingleton)
        {
            _userSettings = userSettingsSingleton;
        }

        public CloudService SelectedCloudService
        {
            get
            {
                // While the field still holds CloudService.None, each read reloads the stored
                // setting, so setting None is replaced by the saved service on the next read.
                if (_selectedCloudService == CloudService.None)
                {
                    _selectedCloudService = _userSettings.CurrentSettings.CloudService;
                }
                return _selectedCloudService;
            }

            set
            {
                _selectedCloudService = value;
                RaisePropertyChanged(() => SelectedCloudService);
            }
        }
    }
}
