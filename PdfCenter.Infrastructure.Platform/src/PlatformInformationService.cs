/*
 * Wraps the vendor Platform and Diagnosis objects to read the diagnosis language, the last
 * installation time and the platform ID. The installation time and platform ID are fetched lazily
 * into fields that use -1 for not loaded, so a failed call leaves them ready to retry on the next
 * access. Every vendor call sits in a try block whose catch passes the exception to
 * ForwardException, which logs it and always throws one of the service's own exceptions.
 * InstallationDate and DeviceIsAPad are derived from those cached values.
 */
using System;
using System.Globalization;
using System.Reflection;
using Common.Logging;
using Evlelix.DiagnosisPlatform;
using Evlelix.DiagnosisPlatform.Exceptions;

namespace PdfCenter.Infrastructure.Platform
{
    public class PlatformInformationService : IPlatformInformationService
    {
        /// <summary>
        /// In a static field initializer the current method's declaring type is
        /// PlatformInformationService, so the logger is keyed to this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly Diagnosis _diagnosisApi;
        private readonly Evlelix.DiagnosisPlatform.Platform _platformApi;

        private readonly string _countryIsoCache = string.Empty;
        /// <summary>
        /// Both caches use -1 as the not-loaded marker, and their getters call the vendor only
        /// while the field still holds -1.
        /// </summary>
        private int _platformIdCache = -1;
        private long _releaseInstallationDateCache = -1;

        /// <summary>
        /// The vendor objects are created outside any try block, so a failure here escapes
        /// unwrapped and the success message is not logged.
        /// </summary>
        public PlatformInformationService()
        {
            _platformApi = new Evlelix.DiagnosisPlatform.Platform();
            _diagnosisApi = new Diagnosis();

            Logger.Info($"Initialized Diagnosis API successfully.");
        }

        public string CountryIso
        {
            get
            {
                if (!string.IsNullOrEmpty(_countryIsoCache))
                    return _countryIsoCache;

                // The current culture name is only the starting value and is replaced when
                // GetCountryISO succeeds; on failure ForwardException throws, so this value is not
                // returned.
                var countryIso = CultureInfo.CurrentCulture.Name;
                try
                {
                    countryIso = _platformApi.GetCountryISO();
                }
                catch (Exception e)
                {
                    ForwardException(e, nameof(_platformApi.GetCountryISO));
                }

                return countryIso;
            }
        }

        public DateTime InstallationDate
        {
            // Goes through InstallationUnixDate, so it shares that cache and throws the same
            // exceptions.
            get { return ConvertToDateTime(InstallationUnixDate); }
        }

        public long InstallationUnixDate
        {
            get
            {
                if (_releaseInstallationDateCache == -1)
                {
                    try
                    {
                        _releaseInstallationDateCache = _diagnosisApi.GetInstallationDate();
                    }
                    catch (Exception e)
                    {
                        // Resetting to -1 keeps the cache in the not-loaded state, so the next
                        // access retries the vendor call.
                        _releaseInstallationDateCache = -1;
                        ForwardException(e, nameof(_diagnosisApi.GetInstallationDate));
                    }
                }

                return _releaseInstallationDateCache;
            }
        }

        public int PlatformId
        {
            get
            {
                if (_platformIdCache == -1 /* not created yet */)
                {
                    try
                    {
                        _platformIdCache = _platformApi.GetPlatform();
                    }
                    catch (Exception e)
                    {
                        // As with the installation date, a failed lookup is retried on the next
                        // access rather than cached.
                        _platformIdCache = -1;
                        ForwardException(e, nameof(_platformApi.GetPlatform));
                    }
                }

                return _platformIdCache;
            }
        }

        public bool DeviceIsAPad
        {
            // After the first successful load, both reads of PlatformId come from the cache. Only
            // IDs 53 and 54 count as a pad; every other ID yields false, and a failed lookup
            // throws instead of returning.
            get { return PlatformId == 53 || PlatformId == 54; }
        }

        private static DateTime ConvertToDateTime(long unixTimestamp)
        {
            // The epoch value has unspecified kind, which ToLocalTime treats as UTC. For example,
            // 86400 gives one day after the epoch in UTC, then shifted to the machine's time zone.
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
            dateTime = dateTime.AddSeconds(unixTimestamp).ToLocalTime();
            return dateTime;
        }

        /// <summary>
        /// Never returns. Every branch logs an error naming the called method, traces the stack and
        /// throws. PlatformLanguageIsoException becomes
        /// NoDiagnosisApplicationsLanguageFoundException. The other listed exceptions become
        /// PlatformInformationServiceException with a message naming the API family, and the
        /// original is kept as the inner exception.
        /// </summary>
        private static void ForwardException(Exception exception, string calledMethod, string parameter = null)
        {
            switch (exception)
            {
                case PlatformLanguageIsoException e:
                    Logger.Error("PlatformLanguageIsoException occurred at Platform API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new NoDiagnosisApplicationsLanguageFoundException(
                        "Platform API could not retrieve language configuration for diagnosis applications.", e);
                case NullReferenceException e:
                    Logger.Error("NullReferenceException occurred at Platform API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Platform API throws exception. Unable to retrieve platform information from device.", e);
                case PlatformSimulationException e:
                    Logger.Error("PlatformSimulationException occurred at Platform API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Platform API throws exception. Unable to retrieve platform information from device.", e);
                case PlatformSystemInfoException e:
                    Logger.Error("PlatformSystemInfoException occurred at Platform API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Platform API throws exception. Unable to retrieve platform information from device.", e);
                case PlatformCoreException e:
                    Logger.Error("PlatformCoreException occurred at Platform API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Platform API throws exception. Unable to retrieve platform information from device.", e);
                case DiagnosisConfigurationException e:
                    Logger.Error("DiagnosisConfigurationException occurred at Diagnosis API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Diagnosis API throws exception. Unable to retrieve diagnosis information from device.", e);
                case DiagnosisRegistryException e:
                    Logger.Error("DiagnosisRegistryException occurred at Diagnosis API '" + calledMethod + "'");
                    Logger.Trace("StackTrace:" + Environment.NewLine + e.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Diagnosis API throws exception. Unable to retrieve diagnosis information from device.", e);
                default:
                    // The optional parameter only shapes the log text, as "with parameter 'x' ",
                    // and is left out when null or empty.
                    var parameterInfo = string.IsNullOrEmpty(parameter)
                        ? string.Empty
                        : "with parameter '" + parameter + "' ";
                    Logger.Error("Platform oder Diagnosis API '" + calledMethod + "' " + parameterInfo + " threw an exception.",
                        exception);
                    Logger.Trace("StackTrace:" + Environment.NewLine + exception.StackTrace);
                    throw new PlatformInformationServiceException(
                        "Platform or Diagnosis API throws exception. Unable to retrieve platform or diagnosis information from device.",
                        exception);
            }
        }
    }
}
