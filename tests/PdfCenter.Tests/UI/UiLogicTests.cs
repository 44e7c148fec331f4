/*
 * Covers UI-side rules: which document attributes are required for a given settings combination,
 * how collection files are written and listed, the example path a folder-level choice produces,
 * and that every help category ships a PDF. The validation tests share two helpers. One builds an
 * isolated settings holder from a model in which only the cloud service, the second folder level
 * and the file-name structure vary. The other builds a document attributes view model over an
 * inspector of those settings.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.UI.Enums;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.ViewModel;
using Xunit;

namespace PdfCenter.Tests.UI
{
    public class UiLogicTests
    {
        // A settings holder of its own, so the process-wide singleton other tests use stays untouched.
        private static UserSettingsSingleton Settings(CloudService cloud, FolderLevelOptions two, FileNameStructure name) =>
            (UserSettingsSingleton)Activator.CreateInstance(typeof(UserSettingsSingleton), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { new UserSettingsModel(1, DateTime.Now, FolderLevelOptions.Date, two, FolderLevelOptions.Nothing, "Paper", DuplexMode.None,
                    false, true, false, false, @"C:\out", cloud, false, false, false, false, 5, 5, name) }, null);

        /// <summary>
        /// Only the order number, vehicle id and dealer code come from the caller; the file name is
        /// fixed at doc.pdf and the other arguments are null, now or default.
        /// </summary>
        private static DocumentAttributesViewModel Attributes(UserSettingsSingleton settings, string order, string vin, string dealer) =>
            new DocumentAttributesViewModel(new RequiredDocumentMetaDataInspector(settings), "doc.pdf", order, vin, dealer, null,
                DateTime.Now, default, default, default);

        [Fact]
        public void DocumentAttributes_ArchiveUpload_NeedsDealerCodeAndVehicleId()
        {
            var settings = Settings(CloudService.DocumentArchiveService, FolderLevelOptions.Nothing, FileNameStructure.OriginalNameOnly);

            // With uploads going to the document archive service, a dealer code of only whitespace
            // counts as missing, a missing vehicle id also fails, and the order number is not
            // needed.
            Assert.False(Attributes(settings, null, "WDD2054141F770221", " ").Validate());
            Assert.False(Attributes(settings, null, null, "D123").Validate());
            Assert.True(Attributes(settings, null, "WDD2054141F770221", "D123").Validate());
        }

        [Fact]
        public void DocumentAttributes_OrderNumberInFolderOrFileName_IsRequiredAndMustBeAValidFileName()
        {
            var folder = Settings(CloudService.None, FolderLevelOptions.OrderNumberAsPart, FileNameStructure.OriginalNameOnly);
            var fileName = Settings(CloudService.None, FolderLevelOptions.Nothing, FileNameStructure.OrderNumberAsPostfix);

            // With no cloud service, no order-number folder level and a freestyle file name,
            // nothing is required, so all-null attributes pass.
            Assert.True(Attributes(Settings(CloudService.None, FolderLevelOptions.Nothing, FileNameStructure.Freestyle), null, null, null).Validate());
            // An order number of only spaces counts as missing when the second folder level
            // contains the order number.
            Assert.False(Attributes(folder, "  ", null, null).Validate());
            // A slash cannot appear in a file name, so A1/2 fails while A12 passes when the order
            // number is appended to the name.
            Assert.False(Attributes(fileName, "A1/2", null, null).Validate());
            Assert.True(Attributes(fileName, "A12", null, null).Validate());
        }

        [Fact]
        public void CollectionFiles_WrittenAndReadBack_NewestFirstWithVehicleIdAndOrderNumber()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var service = new CollectionService(null);
            foreach (var (name, fin, order, age) in new[] { ("Older", "VIN1", "4711", 2), ("Newer", "VIN2", "", 1) })
            {
                var path = Path.Combine(folder, name + ".col");
                // Writes the collection file with no documents, then its attributes. The last
                // write time is set only after both writes, since either write would move it
                // again.
                service.UpdateCollectionRepository(new ObservableCollection<BaseFileViewModel>(), path);
                service.UpdateCollectionAttributesRepository(new CollectionViewModel(service) { FullQualifiedFileName = path, FIN = fin, OrderNumber = order });
                File.SetLastWriteTime(path, DateTime.Now.AddHours(-age));
            }
            // This file has no .col extension and must not show up as a collection.
            File.WriteAllText(Path.Combine(folder, "other.txt"), "x");

            // Each collection was written with no documents and is matched against no known files,
            // so it should hold no document view models.
            var collections = service.GetCollections(folder, Enumerable.Empty<BaseFileViewModel>());

            // Newer was stamped one hour ago and Older two hours ago, so newest-first puts Newer
            // first; the display name is the file name without .col.
            Assert.Equal(new[] { "Newer", "Older" }, collections.Select(c => c.DisplayName));
            // The second entry is Older, so it must read back the vehicle id and order number
            // written for it.
            Assert.Equal(("VIN1", "4711"), (collections[1].FIN, collections[1].OrderNumber));
            Assert.Empty(collections[1].BaseFileViewModels);
        }

        [Fact]
        public void FolderStructureExample_JoinsTheLevelsBelowTheOutputPath()
        {
            var viewModel = new FolderStructureSelectionViewModel(FolderLevelOptions.VehicleId, FolderLevelOptions.OrderNumberAsPart,
                FolderLevelOptions.Nothing, @"C:\out\");

            // The Nothing level adds no segment, and the trailing backslash on the output path is
            // not doubled; the vehicle-id level shows as WDD2054141F770221 and the order-number
            // level as ~123456~.
            Assert.Equal(@"C:\out\WDD2054141F770221\~123456~", viewModel.SettingAsExample);
        }

        [Fact]
        public void EveryHelpCategoryHasItsDocumentBesideTheProgram()
        {
            var dir = Path.GetDirectoryName(typeof(HelpDocumentService).Assembly.Location);
            foreach (HelpDocumentCategory category in Enum.GetValues(typeof(HelpDocumentCategory)))
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(dir, "Help", category + ".pdf")));
        }
    }
}
