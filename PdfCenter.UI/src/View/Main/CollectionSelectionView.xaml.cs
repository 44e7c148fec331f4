/*
 * Code-behind for the collection picker dialog: the constructor creates a
 * CollectionSelectionViewModel from the given services and binds it, and the view model's
 * CloseEvent sets DialogResult, which also closes the window.
 */
using System.Windows;
using PdfCenter.Domain;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Main;

/// <summary>
/// Picks a collection (CollectionSelectionViewModel); DialogResult true when confirmed.
/// </summary>
public partial class CollectionSelectionView
{
    public CollectionSelectionView(IToolTipService toolTipService, IMainViewModelProxy mainViewModelProxy, UserSettingsSingleton userSettings,
        IInstalledPrintersService installedPrintersService, IFolderOperations folderOperations, IFileOperationHelper fileOperations,
        ICollectionService collectionService)
    {
        InitializeComponent();
        var viewModel = new CollectionSelectionViewModel(toolTipService, mainViewModelProxy, userSettings, installedPrintersService,
            folderOperations, fileOperations, collectionService);
        // Only a DialogResultEventArgs whose Ok is true yields true; any other event args, null
        // included, yield false, so the caller treats that close as not confirmed.
        viewModel.CloseEvent += (_, e) => DialogResult = e is DialogResultEventArgs { Ok: true };
        DataContext = viewModel;
    }
}
