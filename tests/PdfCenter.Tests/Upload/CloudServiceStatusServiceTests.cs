/*
 * Checks that the cloud status service reports an unreachable document service, and then a
 * reachable one once the online environment variable turns true. Each raised event adds false or
 * true to a blocking collection, and the test waits on that collection with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Network;
using Xunit;

namespace PdfCenter.Tests.Upload
{
    /// <summary>
    /// The named xUnit collection keeps this test from running in parallel with other tests in that
    /// collection.
    /// </summary>
    [Collection("DiagnosisPlatformEnvironment")]
    public class CloudServiceStatusServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the test class after each test, so the online variable is cleared even
        /// when an assertion fails.
        /// </summary>
        public void Dispose() => Environment.SetEnvironmentVariable("EVLELIX_ONLINE", null);

        [Fact]
        public void RaisesInvalidWhenOfflineAndValidAgainWhenOnline()
        {
            const string host = "http://127.0.0.1:8765";
            var settings = UserSettingsSingleton.Instance();
            // Writes into the process-wide settings singleton and selects the document archive
            // service as the cloud service.
            settings.UserSettingsUpdatedInPersistenceLayer(new UserSettingsModel(1, DateTime.Now, FolderLevelOptions.Nothing, FolderLevelOptions.Nothing,
                FolderLevelOptions.Nothing, "", DuplexMode.None, false, false, true, false, Path.GetTempPath(), CloudService.DocumentArchiveService,
                false, false, false, false, 0, 0, FileNameStructure.OriginalNameOnly));
            var states = new BlockingCollection<bool>();
            // The variable is set before the service is built, so its first check already sees the
            // offline state.
            Environment.SetEnvironmentVariable("EVLELIX_ONLINE", "false");
            using var service = new CloudServiceStatusService(new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings(host)),
                new UploadQueueSettings(host, settings), 50);
            service.CloudServiceConnectionCheckInvalidEvent += () => states.Add(false);
            service.CloudServiceConnectionCheckValidEvent += () => states.Add(true);

            Assert.True(states.TryTake(out var state, 10000) && !state);
            Environment.SetEnvironmentVariable("EVLELIX_ONLINE", "true");
            // Skips any further false reports. If ten seconds pass with no event, TryTake returns
            // false and leaves state false, so the assertion below fails.
            while (states.TryTake(out state, 10000) && !state) { }
            Assert.True(state);
        }
    }
}
