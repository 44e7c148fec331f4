/*
 * Tests PlatformInformationService, NetworkChecker and NetworkApiWrapper against platform values
 * supplied through environment variables with a common prefix. Each test sets only the variables
 * it needs, and Dispose clears all five afterwards so no value leaks into the next test. The
 * collection defined here turns off parallel runs for every class that joins it, because
 * environment variables are shared by the whole process.
 */
using System;
using System.Net;
using Evlelix.DiagnosisPlatform.Exceptions;
using PdfCenter.Domain.Exceptions;
using PdfCenter.Infrastructure.Network;
using PdfCenter.Infrastructure.Platform;
using Xunit;

namespace PdfCenter.Tests.Platform
{
    /// <summary>
    /// This empty class only carries the collection definition that the platform test classes refer
    /// to by name.
    /// </summary>
    [CollectionDefinition("DiagnosisPlatformEnvironment", DisableParallelization = true)]
    public class DiagnosisPlatformEnvironment { }

    [Collection("DiagnosisPlatformEnvironment")]
    public class PlatformInformationTests : IDisposable
    {
        private static void Set(string name, string value) => Environment.SetEnvironmentVariable("EVLELIX_" + name, value);

        public void Dispose()
        {
            foreach (var name in new[] { "PLATFORM_ID", "COUNTRY_ISO", "INSTALLATION_DATE", "ONLINE", "PROXY" }) Set(name, null);
        }

        [Fact]
        public void ReadsPlatformInformationOfAPad()
        {
            Set("PLATFORM_ID", "53"); Set("COUNTRY_ISO", "de-DE"); Set("INSTALLATION_DATE", "86400");
            var service = new PlatformInformationService();

            Assert.True(service.DeviceIsAPad);
            Assert.Equal("de-DE", service.CountryIso);
            // 86400 seconds is one day after the Unix epoch, so the expected value is the day
            // after the epoch in UTC, compared in local time.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), service.InstallationDate);
            // Only the platform id decides the result: as the assertions expect, 53 reads as a pad
            // and 52 does not.
            Set("PLATFORM_ID", "52");
            Assert.False(new PlatformInformationService().DeviceIsAPad);
        }

        [Fact]
        public void PlatformFailureIsForwardedAndRetriedOnNextAccess()
        {
            Set("PLATFORM_ID", "unreadable");
            var service = new PlatformInformationService();

            var exception = Assert.Throws<PlatformInformationServiceException>(() => service.PlatformId);
            Assert.IsType<PlatformSystemInfoException>(exception.InnerException);
            // The same instance succeeds once the value is readable, so a failed read is not kept
            // for later accesses.
            Set("PLATFORM_ID", "54");
            Assert.True(service.DeviceIsAPad);
        }

        [Fact]
        public void MissingDiagnosisLanguageGivesItsOwnException()
        {
            Set("COUNTRY_ISO", "no-such-language-xx");
            Assert.Throws<NoDiagnosisApplicationsLanguageFoundException>(() => new PlatformInformationService().CountryIso);
        }

        [Fact]
        public async System.Threading.Tasks.Task OnlineCheckFollowsThePlatformIndicator()
        {
            // With ONLINE set to true the check reports reachable, even for a loopback address on
            // port 1, while an unreadable value reads as offline.
            var checker = new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings("http://127.0.0.1:1/"));
            Set("ONLINE", "true");
            Assert.True(await checker.PerformServerReachabilityTest());
            Set("ONLINE", "unreadable");
            Assert.False(await checker.PerformServerReachabilityTest());
        }

        [Fact]
        public void WebProxyComesFromThePlatformProxy()
        {
            Set("PROXY", "user:secret@127.0.0.1:3128");
            // The value carries credentials before the at sign and host:port after it, and the
            // proxy address and user name are taken from those parts.
            var proxy = (WebProxy)new NetworkApiWrapper().GetWebProxy("http://127.0.0.1/");

            Assert.Equal(new Uri("http://127.0.0.1:3128/"), proxy.Address);
            Assert.Equal("user", ((NetworkCredential)proxy.Credentials).UserName);
        }

        [Fact]
        public void UnreadableProxyFailsGetProxyButGivesEmptyWebProxy()
        {
            // A value without a port is unreadable: GetProxy throws, while GetWebProxy still
            // returns a proxy whose address is null.
            Set("PROXY", "127.0.0.1");
            var wrapper = new NetworkApiWrapper();

            Assert.Throws<NetworkApiException>(() => wrapper.GetProxy("http://127.0.0.1/"));
            Assert.Null(((WebProxy)wrapper.GetWebProxy("http://127.0.0.1/")).Address);
        }
    }
}
