/*
 * Code-behind for the collection edit dialog: the constructor builds a
 * CollectionPdfDocumentEditViewModel from the services passed in, binds it as DataContext, and
 * turns the view model's CloseEvent into the window's DialogResult, so ShowDialog returns true
 * only for an OK close.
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
/// Edits the selected collection (CollectionPdfDocumentEditViewModel); closes with the OK flag of its CloseEvent.
/// </summary>
public partial class CollectionPdfDocumentEditView
{
    public CollectionPdfDocumentEditView(IMainViewModelProxy mainViewModelProxy, UserSettingsSingleton userSettings,
        IInstalledPrintersService installedPrintersService, IFolderOperations folderOperations, IFileOperationHelper fileOperations,
        ICollectionService collectionService)
    {
        InitializeComponent();
        var viewModel = new CollectionPdfDocumentEditViewModel(mainViewModelProxy, userSettings, installedPrintersService,
            folderOperations, fileOperations, collectionService);
        // Any args other than a DialogResultEventArgs with Ok true, including null, give false;
        // setting DialogResult closes the window and is only allowed while it is shown with
        // ShowDialog, otherwise WPF throws InvalidOperationException.
        viewModel.CloseEvent += (_, e) => DialogResult = e is DialogResultEventArgs { Ok: true };
        DataContext = viewModel;
    }
}
