using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Common.Logging;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Helper class for language based changes.
    /// </summary>
    public class LanguageHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Gets the language for internal use.
        /// De-CH and FR-CH are mapped to "de" and "fr".
        /// </summary>
        /// <returns>The default two letter ISO language code e.g. de</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Exception is logged and fallback value is used.")]
        public string GetLanguage()
        {
            string locale = "en";

            try
            {
                // The two-letter ISO code is used, e.g. de-CH gives "de". "en" is returned only if
                // reading the culture throws.
                locale = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }

            return locale;
        }

        /// <summary>
        /// Sets the current user interface culture.
        /// </summary>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "Fallbacks not possible.")]
        public void SetCurrentUiCulture()
        {
            // The culture is reset to the neutral language of the current UI culture, e.g. fr-CH
            // becomes fr.
            var locale = GetLanguage();

            try
            {
                // CurrentUICulture sets "culture" info that's used in the application (e.g. exception messages).
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(locale);
                Logger.Info($"Switching to language: {locale}...");
                Logger.Info("...successful.");
            }
            catch (Exception ex)
            {
                Logger.Error($"...unsuccessful! Could not set CurrentUICulture to locale: {locale}");
                Logger.Error(ex.Message);
            }
        }
    }
}
