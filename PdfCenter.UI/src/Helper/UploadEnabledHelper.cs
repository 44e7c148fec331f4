/*
 * Decides whether uploading is allowed: the global setting wins, and otherwise the device's
 * country code must appear in a configured list. Any failure while reading the country is logged
 * as a warning and counts as not enabled.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Common.Logging;
using PdfCenter.Infrastructure.Platform;

namespace PdfCenter.UI.Helper
{
    public class UploadEnabledHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IPlatformInformationService _platformInformationService;
        private readonly bool _settingIsUploadEnabled;
        private readonly StringCollection _settingUploadEnabledCountryList;

        public UploadEnabledHelper(IPlatformInformationService platformInformationService,
            bool settingIsUploadEnabled, StringCollection settingUploadEnabledCountryList)
        {
            _platformInformationService = platformInformationService;
            _settingIsUploadEnabled = settingIsUploadEnabled;
            _settingUploadEnabledCountryList = settingUploadEnabledCountryList;
        }

        public bool CheckIfUploadIsEnabled()
        {
            if (_settingIsUploadEnabled) return true;

            if (IsUploadEnabledForCountry(_settingUploadEnabledCountryList)) return true;

            return false;
        }

        private bool IsUploadEnabledForCountry(StringCollection uploadEnabledCountryList)
        {
            // A null or empty list means no country is enabled, and the platform service is then
            // never asked.
            if (uploadEnabledCountryList == null)
                return false;

            if (uploadEnabledCountryList.Count == 0)
                return false;

            try
            {
                var countryIso = _platformInformationService.CountryIso;
                if (string.IsNullOrEmpty(countryIso))
                    return false;

                // The comparison ignores case, so a device code "de" matches a list entry "DE"; a
                // null entry in the list never matches.
                return uploadEnabledCountryList.Cast<string>().Any(uploadEnabledCountryIso =>
                    countryIso.Equals(uploadEnabledCountryIso, StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception exception)
            {
                // A null platform service or a throwing CountryIso ends here with false.
                Logger.Warn("Could not check whether current device country would enabled Upload.");
                Logger.Warn(exception.Message);
                return false;
            }
        }
    }
}
