/*
 * Keeps collections of received documents both on disk and in view models. Each collection is a
 * .col file that lists one document file name per line, with sibling files holding its FIN and its
 * order number. GetCollections rebuilds view models from these files, and the Update methods write
 * the same format back. Closing moves the three files to another folder, deleting removes them,
 * and finalizing combines the collected PDFs with their notes into one output file and announces
 * its path through MultiDocumentCreatedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Properties;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.Helper.Services
{
    public class CollectionService : ICollectionService
    {
        /// <summary>
        /// Appended to the full .col path, so "x.col" keeps its order number in "x.col.order" and
        /// its FIN in "x.col.fin".
        /// </summary>
        private const string FileExtensionForOrderNumber = ".order";
        private const string FileExtensionForVehicleId = ".fin";

        private readonly IDocumentCombineService _documentCombineService;
        private readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public CollectionService(IDocumentCombineService documentCombineService)
        {
            _documentCombineService = documentCombineService;
        }

        public event Action<string> MultiDocumentCreatedEvent;

        public void CloseCollection(CollectionViewModel collection, string targetFolder)
        {
            try
            {
                // The target keeps the collection's Name; if that file already exists there, a
                // name is generated from DisplayName instead, and the .fin and .order files follow
                // whichever name is chosen.
                var targetPath = Path.Combine(targetFolder, collection.Name);

                Logger.Debug("Move .col file to " + targetPath);
                if (File.Exists(targetPath))
                {
                    targetPath = FileNameExtensions.GenerateFileName(collection.DisplayName, targetFolder, 1, ".col");
                    Logger.Debug("Move .col file to another place " + targetPath);
                }
                // The three moves run in sequence and any exception is only logged, so a failure
                // after the first move leaves the earlier files moved and the rest where they
                // were.
                File.Move(collection.FullQualifiedFileName, targetPath);
                File.Move(collection.FullQualifiedFileName + FileExtensionForVehicleId, targetPath + FileExtensionForVehicleId);
                File.Move(collection.FullQualifiedFileName + FileExtensionForOrderNumber, targetPath + FileExtensionForOrderNumber);
            }
            catch (Exception exception)
            {
                Logger.Error(exception.ToString());
            }
        }

        public void DeleteCollection(CollectionViewModel collection, IMainViewModelProxy viewModelProxy)
        {
            // Only removes the view model from the shown list and refreshes bindings; the files on
            // disk are removed by DeleteCollectionRepository.
            viewModelProxy.Collections.Remove(collection);
            viewModelProxy.RaisePropertyChangedOnUpdatedDocuments();
        }

        public void DeleteCollectionRepository(CollectionViewModel collection)
        {
            try
            {
                Logger.Info($"Try to delete files for collection '{collection.FullQualifiedFileName}' from internal storage and proxy...");
                // File.Delete does not throw for a missing file, so an absent .fin or .order file
                // does not stop the rest; any other error ends the sequence and is logged.
                File.Delete(collection.FullQualifiedFileName);
                File.Delete(collection.FullQualifiedFileName + FileExtensionForVehicleId);
                File.Delete(collection.FullQualifiedFileName + FileExtensionForOrderNumber);
                Logger.Info("...done");
            }
            catch (Exception ex)
            {
                Logger.Error($"Could not delete (all) files for collection", ex);
            }
        }

        public OperationResultProxy<bool> FinalizeCollection(CollectionViewModel collection, string outputDocumentPath)
        {
            string temporaryOutputPath = Settings.Default.DefaultPathToPdf;
            // One entry per collected document, in the collection's list order, pairing its
            // working copy with its note.
            var collectionWithNotes = collection.BaseFileViewModels.Select(baseFileViewModel => new CollectionWithNotes(baseFileViewModel.WorkingPath, baseFileViewModel.Note)).ToList();

            // The combined file is written under the configured temporary PDF path, and its Result
            // path is what gets copied to the requested output.
            OperationResultProxy<string> result = _documentCombineService.Combine(temporaryOutputPath, collectionWithNotes);

            OperationResultProxy<bool> operationResult;
            if (result.Success)
            {
                try
                {
                    // An existing output file is overwritten, and the event is raised only after
                    // the copy has succeeded.
                    File.Copy(result.Result, outputDocumentPath, true);

                    RaiseMultiDocumentCreatedEvent(outputDocumentPath);

                    operationResult = new OperationResultProxy<bool>(true);
                }
                catch (Exception ex)
                {
                    // A failed copy is reported as the save error text, a blank line and the
                    // exception message; unlike a failed combine, it is not logged.
                    var errorMessageBuilder = new StringBuilder();
                    errorMessageBuilder.AppendLine(string.Format(Resources.MessageBox_DocumentSaveError, outputDocumentPath));
                    errorMessageBuilder.AppendLine().AppendLine(ex.Message);

                    operationResult = new OperationResultProxy<bool>(false, errorMessageBuilder.ToString());
                }
            }
            else
            {
                var errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.AppendLine(string.Format(Resources.MessageBox_DocumentSaveError, outputDocumentPath));
                errorMessageBuilder.AppendLine().AppendLine(result.ErrorMessage);

                Logger.Error($"Finalize collection failed with the following error message: {errorMessageBuilder}.");

                return new OperationResultProxy<bool>(false, errorMessageBuilder.ToString());
            }

            return operationResult;
        }

        public ObservableCollection<CollectionViewModel> GetCollections(string internalStorageCollectionsPath, IEnumerable<BaseFileViewModel> receivedDocuments)
        {
            // Newest collections come first, because the files are ordered by last write time,
            // descending.
            return new ObservableCollection<CollectionViewModel>(GetCollectionFiles(internalStorageCollectionsPath)
                .Select(f => ParseCollection(f, receivedDocuments)));
        }

        public void UpdateCollectionAttributesRepository(CollectionViewModel collection)
        {
            // Overwrites both meta files with the current values; unlike the move and delete
            // methods, IO errors here reach the caller.
            File.WriteAllText(collection.FullQualifiedFileName + FileExtensionForVehicleId, collection.FIN);
            File.WriteAllText(collection.FullQualifiedFileName + FileExtensionForOrderNumber, collection.OrderNumber);

            Logger.Info($"Documents for new collection saved: {collection.FullQualifiedFileName}, {collection.FullQualifiedFileName + FileExtensionForVehicleId} with FIN: {collection.FIN},, {collection.FullQualifiedFileName + FileExtensionForOrderNumber} with OrderNumber: {collection.OrderNumber}");
        }

        public void UpdateCollectionRepository(ObservableCollection<BaseFileViewModel> collection, string fullQualifiedFileName)
        {
            var collectionFileContents = string.Empty;

            foreach (var baseFileViewModel in collection)
            {
                // Each file name is followed by a newline, which gives the line-per-document
                // format that ParseCollection reads; an empty collection writes an empty file.
                collectionFileContents += baseFileViewModel.Filename + Environment.NewLine;
            }

            File.WriteAllText(fullQualifiedFileName, collectionFileContents);
            Logger.Info("Collection repository file updated with current list of 'collected documents'.");
        }

        private IOrderedEnumerable<FileInfo> GetCollectionFiles(string internalStorageCollectionsPath)
        {
            var directoryInfo = new DirectoryInfo(internalStorageCollectionsPath);
            // Only .col files directly in the folder are read, and a missing folder makes GetFiles
            // throw.
            return directoryInfo.GetFiles("*.col", SearchOption.TopDirectoryOnly).OrderByDescending(x => x.LastWriteTime);
        }

        private CollectionViewModel ParseCollection(FileInfo fileInfo, IEnumerable<BaseFileViewModel> receivedDocuments)
        {
            var collection = new CollectionViewModel(this) { FullQualifiedFileName = fileInfo.FullName };
            using (var reader = fileInfo.OpenText())
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines are skipped; every other line must equal a received document's
                    // Filename exactly, including case, and a line with no match passes null to
                    // the collection.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        collection.AddPdfDocumentWithoutCollectionChanged(receivedDocuments.FirstOrDefault(r => r.Filename.Equals(line)));
                    }
                }
            }
            // Read from the sibling files that UpdateCollectionAttributesRepository writes.
            collection.FIN = MetaFileHelper.GetValueFromMetaFile(collection.FullQualifiedFileName + FileExtensionForVehicleId);
            collection.OrderNumber = MetaFileHelper.GetValueFromMetaFile(collection.FullQualifiedFileName + FileExtensionForOrderNumber);
            return collection;
        }

        private void RaiseMultiDocumentCreatedEvent(string outputDocumentPath)
        {
            MultiDocumentCreatedEvent?.Invoke(outputDocumentPath);
        }
    }
}
