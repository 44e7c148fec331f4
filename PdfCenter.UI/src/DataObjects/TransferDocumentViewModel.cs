/*
 * Wraps a transfer file model for display and hands it to the document service, which saves it
 * into the PDF output path from the current user settings.
 */
using PdfCenter.Domain;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Helper.Services;

namespace PdfCenter.UI.DataObjects;

public class TransferDocumentViewModel
{
    #region explicit constructors

    public TransferDocumentViewModel(TransferFileModel transferFileModel, DocumentService documentService,
        UserSettingsSingleton userSettingsSingleton)
    {
        _transferFileModel = transferFileModel;
        _documentService = documentService;
        _userSettings = userSettingsSingleton;
    }

    #endregion

    #region properties

    public string Filename => _transferFileModel.Filename;
    public DateTime ReceivedDate => _transferFileModel.ReceivedDate;
    public string SourcePath => _transferFileModel.SourcePath;
    public string VehicleId => _transferFileModel.VehicleId;

    #endregion

    #region methods

    /// <summary>
    /// Only OverwriteMode.Overwrite maps to true for the overwrite flag; every other mode passes
    /// false. The model's working path is sent, not its source path. The output path is read when
    /// the call is made, so the latest setting applies. The service's result is returned unchanged.
    /// </summary>
    public OperationResultProxy<bool> Transfer(OverwriteMode overwriteMode)
    {
        return _documentService.SaveDocument(_transferFileModel.Filename,
            _transferFileModel.ReceivedDate,
            _transferFileModel.VehicleId,
            _transferFileModel.WorkingPath,
            _userSettings.CurrentSettings.PdfOutputPath,
            overwriteMode == OverwriteMode.Overwrite,
            null,
            null);
    }

    #endregion

    #region fields

    private readonly DocumentService _documentService;
    private readonly TransferFileModel _transferFileModel;
    private readonly UserSettingsSingleton _userSettings;

    #endregion
}
