/*
 * Checks that PDFOutputPathStatusService watches the output path in the shared user settings. It
 * must raise the invalid event while the path cannot be used, and the valid event after the
 * settings point somewhere usable. The class joins the DocumentsStart collection because the
 * settings singleton is shared with those tests.
 */
using System;
using System.IO;
using System.Threading;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.FS;
using Xunit;

namespace PdfCenter.Tests.Saving
{
    [Collection(nameof(Documents.DocumentsStart))]
    public class PDFOutputPathStatusServiceTests
    {
        /// <summary>
        /// Builds settings where only the output path, the two folder levels and the file name
        /// structure vary, and every other argument is a fixed value.
        /// </summary>
        internal static UserSettingsModel Settings(string outputPath, FolderLevelOptions one = FolderLevelOptions.Nothing,
            FolderLevelOptions two = FolderLevelOptions.Nothing, FileNameStructure name = FileNameStructure.OriginalNameOnly) =>
            new UserSettingsModel(1, DateTime.Now, one, two, FolderLevelOptions.Nothing, "Paper Printer", DuplexMode.None, false,
                true, false, false, outputPath, CloudService.None, false, false, false, false, 5, 5, name);

        [Fact]
        public void UnreachableOutputPath_RaisesInvalidEvent_ReachableAgain_RaisesValidEvent()
        {
            var blockingFile = Path.GetTempFileName();
            // A folder below a plain file cannot be created, so this path is unreachable.
            UserSettingsSingleton.Instance().UserSettingsUpdatedInPersistenceLayer(Settings(Path.Combine(blockingFile, "out")));
            using var invalid = new ManualResetEventSlim();
            using var valid = new ManualResetEventSlim();
            using var service = new PDFOutputPathStatusService(new FolderOperations(), UserSettingsSingleton.Instance(), 100);
            service.PdfOutputPathSettingInvalidEvent += invalid.Set;
            service.PdfOutputPathSettingValidEvent += valid.Set;

            Assert.True(invalid.Wait(5000));
            Assert.False(valid.IsSet);

            // This folder does not exist yet, and it is deleted at the end without a check, so the
            // test expects it to exist by then.
            var reachable = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            UserSettingsSingleton.Instance().UserSettingsUpdatedInPersistenceLayer(Settings(reachable));
            Assert.True(valid.Wait(5000));
            // The service is disposed before cleanup so no further path checks run while the files
            // are being removed.
            service.Dispose();
            File.Delete(blockingFile);
            Directory.Delete(reachable);
        }
    }
}
