using Common.Logging;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.View.Main;
using PdfCenter.UI.View.Modal.Prompt;
using PdfCenter.UI.ViewModel;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PdfCenter.Domain;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper.Services;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Creates, edits and exports named document collections stored as .col files in the internal
    /// collection storage.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "reviewed")]
    public class CollectionHelper
    {
        /// <summary>
        /// The file extension for collection files.
        /// </summary>
        private const string CollectionFileExtension = ".col";

        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IFolderOperations _folderOperations;
        private readonly IMainViewModelProxy _mainViewModelProxy;
        private readonly UserSettingsSingleton _userSettings;
        private readonly ICollectionService _collectionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionHelper"/> class.
        /// </summary>
        /// <param name="mainViewModelProxy">The main view model.</param>
        /// <param name="folderOperations">The folder operation helper.</param>
        /// <param name="userSettingsSingleton">The user settings singleton.</param>
        /// <param name="collectionService">The collection service.</param>
        public CollectionHelper(
            IMainViewModelProxy mainViewModelProxy,
            IFolderOperations folderOperations,
            UserSettingsSingleton userSettingsSingleton,
            ICollectionService collectionService)
        {
            _mainViewModelProxy = mainViewModelProxy;
            _folderOperations = folderOperations;
            _userSettings = userSettingsSingleton;
            _collectionService = collectionService;
        }

        /// <summary>
        /// Creates a new collection.
        /// </summary>
        /// <returns>Returns null if COL could not be created or a collection result with possible warnings about overwriting existing documents.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:Specify StringComparison", Justification = "no string comparison made")]
        [SuppressMessage("Microsoft.Globalization", "CA1310:Specify StringComparison for correctness", Justification = "no string comparison made")]
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "exception is logged and fallback value is defined")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "reviewed")]
        public OperationResultProxy<CollectionViewModel?> CreateNewCollection()
        {
            // Existing display names are passed to the dialog for its duplicate check.
            var existingCollectionNames = _mainViewModelProxy.Collections.Select(c => c.DisplayName).ToImmutableList();
            HelperOperationResults warning = HelperOperationResults.Success;
            // The vehicle id and the order number are prefilled from the selected document, or
            // left empty if no document is selected.
            var collectionInputModel = new CollectionAttributesViewModel(null, GetFinFromCurrentSelectedDocument(), GetOrderNumberFromCurrentSelectedDocument(), existingCollectionNames);
            var view = new CollectionAttributesView(collectionInputModel);
            var userAccepted = view.ShowDialog();
            if (userAccepted != true)
            {
                return new OperationResultProxy<CollectionViewModel?>(null, HelperOperationResults.Cancel);
            }

            // The name is sanitised for the file system. Any change is reported as a warning, but
            // the collection is still created.
            var fileNameConform = collectionInputModel.CollectionName.GetValidFileName();
            if (!fileNameConform.Equals(collectionInputModel.CollectionName))
            {
                warning = HelperOperationResults.SpecialCharsReplaced;
            }

            var myCollection = new CollectionViewModel(_collectionService)
            {
                FullQualifiedFileName = Path.Combine(Properties.Settings.Default.InternalStorageForCollections, fileNameConform + CollectionFileExtension),
                FIN = collectionInputModel.VehicleId,
                OrderNumber = collectionInputModel.OrderNumber,
            };
            try
            {
                // The document list is written first, then the attributes. If either write throws,
                // a failure result with the exception text is returned.
                _collectionService.UpdateCollectionRepository(myCollection.BaseFileViewModels, myCollection.FullQualifiedFileName);
                _collectionService.UpdateCollectionAttributesRepository(myCollection);
                return new OperationResultProxy<CollectionViewModel?>(myCollection, warning);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not create documents for new collection (" + myCollection.FullQualifiedFileName + ").", ex);
                return new OperationResultProxy<CollectionViewModel?>(
                    false,
                    string.Format(CultureInfo.CurrentCulture, Properties.Resources.MessageBox_CollectionCreationError, ex.Message));
            }
        }

        /// <summary>
        /// Edits the attributes of a collection.
        /// </summary>
        /// <param name="collection">The selected collection.</param>
        /// <returns>Returns null if COL could not be created or a collection result with possible warnings about overwriting existing documents.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:Specify StringComparison", Justification = "no string comparison made")]
        [SuppressMessage("Microsoft.Globalization", "CA1310:Specify StringComparison for correctness", Justification = "no string comparison made")]
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "exception is logged and fallback value is defined")]
        public OperationResultProxy<CollectionViewModel?> EditCollectionAttributes(CollectionViewModel collection)
        {
            // A copy of the stored name and attributes, for deleting the old files and for undoing
            // the changes when a write fails.
            var oldCollectionInstance = new CollectionViewModel(_collectionService)
            {
                FullQualifiedFileName = collection.FullQualifiedFileName,
                FIN = collection.FIN,
                OrderNumber = collection.OrderNumber,
            };
            // The selected collection's own name is excluded, so keeping the same name does not
            // count as a duplicate. This requires a selected collection.
            var existingCollectionNames = _mainViewModelProxy.Collections.Where(col => !col.DisplayName.Equals(_mainViewModelProxy.SelectedCollection!.DisplayName)).Select(c => c.DisplayName).ToImmutableList();
            HelperOperationResults warning = HelperOperationResults.Success;
            var collectionInputModel = new CollectionAttributesViewModel(_mainViewModelProxy.SelectedCollection!.DisplayName, collection.FIN, collection.OrderNumber, existingCollectionNames);
            var view = new CollectionAttributesView(collectionInputModel);
            var userAccepted = view.ShowDialog();
            if (userAccepted != true)
            {
                return new OperationResultProxy<CollectionViewModel?>(null, HelperOperationResults.Cancel);
            }

            var fileNameConform = collectionInputModel.CollectionName.GetValidFileName();
            if (!fileNameConform.Equals(collectionInputModel.CollectionName))
            {
                warning = HelperOperationResults.SpecialCharsReplaced;
            }

            try
            {
                // The new repository is written before the old one is deleted, so a failed write
                // leaves the old files in place. Under an unchanged name the write replaces them.
                collection.FullQualifiedFileName = Path.Combine(Properties.Settings.Default.InternalStorageForCollections, fileNameConform + CollectionFileExtension);
                collection.FIN = collectionInputModel.VehicleId;
                collection.OrderNumber = collectionInputModel.OrderNumber;
                _collectionService.UpdateCollectionRepository(collection.BaseFileViewModels, collection.FullQualifiedFileName);
                _collectionService.UpdateCollectionAttributesRepository(collection);
                if (!string.Equals(oldCollectionInstance.FullQualifiedFileName, collection.FullQualifiedFileName, StringComparison.OrdinalIgnoreCase))
                {
                    _collectionService.DeleteCollectionRepository(oldCollectionInstance);
                }

                return new OperationResultProxy<CollectionViewModel?>(collection, warning);
            }
            catch (Exception ex)
            {
                // The collection gets back the name and attributes that are still stored.
                collection.FullQualifiedFileName = oldCollectionInstance.FullQualifiedFileName;
                collection.FIN = oldCollectionInstance.FIN;
                collection.OrderNumber = oldCollectionInstance.OrderNumber;
                Logger.Error("Could not create documents for new collection (" + collection.FullQualifiedFileName + ").", ex);
                return new OperationResultProxy<CollectionViewModel?>(
                    false,
                    string.Format(CultureInfo.CurrentCulture, Properties.Resources.MessageBox_CollectionUpdateError, ex.Message));
            }
        }

        /// <summary>
        /// Gets the save path for a collection export.
        /// </summary>
        /// <param name="collection">The collection to export.</param>
        /// <returns>An Operation_Result_Proxy containing the save path.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "Reviewed. Ignorance is intended.")]
        internal OperationResultProxy<string> GetCollectionSavePath(CollectionViewModel collection)
        {
            // Order: the output root, the folder-structure path, the overwrite prompt, then
            // creating the directory. Any failure stops the chain early.
            var outputPathProxy = GetCollectionOutputPath();
            if (!outputPathProxy.Success)
            {
                return outputPathProxy;
            }

            var finalOutputPathProxy = GetCombinedOutputPath(outputPathProxy.Result, collection);
            if (!finalOutputPathProxy.Success)
            {
                return finalOutputPathProxy;
            }

            var finalOutputPath = CheckAndHandleExistingFileConflict(collection, finalOutputPathProxy.Result, outputPathProxy.Result);
            if (!finalOutputPath.Success)
            {
                return finalOutputPath;
            }

            // The directory is taken from the combined path, not from the prompt result; the
            // alternative file name is built in the same directory.
            var targetPathResult =
                        _folderOperations.CreateNonExistingDirectory(
                            "combinedOutputDocumentPath",
                            Path.GetDirectoryName(finalOutputPathProxy.Result),
                            Properties.Settings.Default.TimeoutDirectoryExistsCheck);

            if (!targetPathResult.Success)
            {
                return new OperationResultProxy<string>(
                    false,
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.MessageBox_OutputDocumentPathNotValid,
                        finalOutputPathProxy.Result,
                        targetPathResult.ErrorMessage));
            }

            return new OperationResultProxy<string>(finalOutputPath.Result);
        }

        /// <summary>
        /// Checks for a file overwrite and handles it with a <see cref="CustomOptionPromptView"/>.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="combinedOutputDocumentPath">The combined output document path.</param>
        /// <param name="outputPathSetting">The output path setting.</param>
        /// <returns>An operation result containing the final output path.</returns>
        private static OperationResultProxy<string> CheckAndHandleExistingFileConflict(CollectionViewModel collection, string combinedOutputDocumentPath, string outputPathSetting)
        {
            if (File.Exists(combinedOutputDocumentPath))
            {
                // The alternative name is generated in the target folder, starting from counter 1
                // with a .pdf extension.
                var overrideFileName = FileNameExtensions.GenerateFileName(collection.DisplayName, Path.GetDirectoryName(combinedOutputDocumentPath), 1, ".pdf");
                var customOptionPromptViewModel = new CustomOptionPromptViewModel
                {
                    OptionOneButtonLabel = Properties.Resources.Btn_OverrideNo,
                    OptionTwoButtonLabel = Properties.Resources.Btn_OverrideYes,
                    Question = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Label_OverrideDocument, combinedOutputDocumentPath, overrideFileName),
                    WindowHeader = Properties.Resources.Title_OverrideDocument,
                };

                var overwriteView = new CustomOptionPromptView();
                overwriteView.SetViewModel(customOptionPromptViewModel);

                try
                {
                    // SingleOrDefault throws when more than one window is active; the catch then
                    // falls back to the main window.
                    overwriteView.Owner = System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().SingleOrDefault(x => x.IsActive);
                }
                catch (System.Exception)
                {
                    // Join with main window
                    overwriteView.Owner = System.Windows.Application.Current.MainWindow;
                }

                overwriteView.ShowDialog();

                if (overwriteView.Result == CustomOptionPromptResult.Cancel)
                {
                    return new OperationResultProxy<string>(false);
                }

                // OptionOne is labelled "no override" and switches to the alternative name; OptionTwo
                // keeps the path and overwrites the existing file.
                if (overwriteView.Result == CustomOptionPromptResult.OptionOne)
                {
                    // override with timestamp file name
                    combinedOutputDocumentPath = overrideFileName;
                } // else override existing file
            }

            return new OperationResultProxy<string>(combinedOutputDocumentPath);
        }

        /// <summary>
        /// Gets the collection output path.
        /// </summary>
        /// <returns>The output path.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "Reviewed. Suppression is OK.")]
        private OperationResultProxy<string> GetCollectionOutputPath()
        {
            var outputPathSetting = _userSettings.CurrentSettings.PdfOutputPath;
            // An empty or null output path setting is reported as not set and stops the export.
            if (string.IsNullOrEmpty(outputPathSetting))
            {
                return new OperationResultProxy<string>(
                    false, Properties.Resources.MessageBox_OutputDocumentPathNotSet);
            }

            return new OperationResultProxy<string>(outputPathSetting, true);
        }

        /// <summary>
        /// Gets the combined output path.
        /// </summary>
        /// <param name="outputPathSetting">The output path setting.</param>
        /// <param name="collection">The collection.</param>
        /// <returns>An operation result.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Exception is logged and a fallback value is used.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Fallback calculations.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "enforced by attribute or validation")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:Specify IFormatProvider", Justification = "Reviewed. Ignorance is intended.")]
        private OperationResultProxy<string> GetCombinedOutputPath(
            string outputPathSetting,
            CollectionViewModel collection)
        {
            // set to default if getCombinedTargetFolder fails
            // and at least the file can be written.
            string combinedOutputPath;
            try
            {
                // If the folder-structure path cannot be built, the plain output root is used, so
                // the file can still be written.
                combinedOutputPath = new TargetFolderHelper(_userSettings, _folderOperations).GetTargetPathForSelectedFolderSystemOption(DateTime.Today, collection.FIN, outputPathSetting, collection.OrderNumber);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                combinedOutputPath = outputPathSetting;
            }

            string finalOutputPath;
            try
            {
                // Throws on characters that are invalid in paths, for example in the display name;
                // this is reported as a failure result.
                finalOutputPath = Path.Combine(combinedOutputPath, collection.DisplayName + ".pdf");
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Error on creating an combined output path: {0}", e));

                return new OperationResultProxy<string>(
                    false,
                    string.Format(
                        Properties.Resources.MessageBox_OutputDocumentPathCombineException,
                        e.Message));
            }

            return new OperationResultProxy<string>(finalOutputPath);
        }

        /// <summary>
        /// Gets the fin from current selected document.
        /// </summary>
        /// <returns>The FIN of the current selected document or <c>string.Empty</c></returns>
        private string GetFinFromCurrentSelectedDocument()
        {
            return _mainViewModelProxy.SelectedDocument?.VehicleId ?? string.Empty;
        }

        /// <summary>
        /// Gets the order number from current selected document.
        /// </summary>
        /// <returns>Returns the order number from current selected Document or <c>string.Empty</c></returns>
        private string GetOrderNumberFromCurrentSelectedDocument()
        {
            return _mainViewModelProxy.SelectedDocument?.OrderNumber ?? string.Empty;
        }
    }
}
