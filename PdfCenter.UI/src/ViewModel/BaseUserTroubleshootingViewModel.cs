/*
 * Backs the troubleshooting tab and its reinstall action for the printer configuration. A
 * reinstall deletes the old trigger file and moves zero-byte files from the configured scan
 * folders into internal storage. It then writes a new empty trigger file. IsWorking is set at the
 * start and stays true until a ReinstallationStatusMessage arrives through the default messenger,
 * or until writing the trigger fails. IsOperationEnabled is its inverse, so bound controls stay
 * disabled in the meantime.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Common.Logging;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Messages;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Modal.MessageBox;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace PdfCenter.UI.ViewModel;

public class BaseUserTroubleshootingViewModel : ViewModelBase
{
    #region explicit constructors

    public BaseUserTroubleshootingViewModel()
    {
        // Any ReinstallationStatusMessage sent through the default messenger clears the busy flag,
        // whatever its content.
        Messenger.Default.Register<ReinstallationStatusMessage>(this, HandleReinstallationStatusMessage);
        IsWorking = false;
    }

    #endregion

    #region properties

    public string DisplayedTitle => Resources.Header_Troubleshooting;

    public bool IsOperationEnabled => !IsWorking;

    public bool IsWorking
    {
        get => _isWorking;
        // Notifies only on a real change, and also raises IsOperationEnabled because that property
        // is derived from this flag.
        set
        {
            if (value != _isWorking)
            {
                _isWorking = value;
                RaisePropertyChanged(() => IsWorking);
                RaisePropertyChanged(() => IsOperationEnabled);
            }
        }
    }

    public BitmapImage SelectedIconImage =>
        ResourceHelper.LoadImageFromResources("tab_troubleshooting_act.png");

    public BitmapImage UnselectedIconImage =>
        ResourceHelper.LoadImageFromResources("tab_troubleshooting_inact.png");

    #endregion

    #region methods

    private void HandleReinstallationStatusMessage(ReinstallationStatusMessage message)
    {
        IsWorking = false;
    }

    /// <summary>
    /// Builds a modal error box where the exception detail follows the message after a blank line.
    /// ShowDialog blocks until the user closes the box.
    /// </summary>
    private void ShowErrorMessage(string message, string exceptionDetail)
    {
        var viewModel = new CustomMessageBoxViewModel
        {
            ImageSource = "/PdfCenter.UI;component/Images/infobox_cross.png",
            Color = "#FFFF7066",
            Message = message + Environment.NewLine + Environment.NewLine + exceptionDetail
        };

        var window = new CustomMessageBoxView();
        window.SetViewModel(viewModel);
        window.ShowDialog();
    }

    #endregion

    #region properties

    public RelayCommand ReinstallCommand
    {
        get
        {
            // Created on first read and reused afterwards.
            return _reinstallCommand ??= new RelayCommand(OnReinstall);
        }
    }

    private void OnReinstall()
    {
        _logger.Debug("User performs reinstallation of nova pdf printer configuration (msi).");

        IsWorking = true;

        // A failed delete is only logged, so the reinstall continues. File.Delete does not throw
        // when the file is already missing.
        try
        {
            _logger.Info("Cleanup: Delete old trigger file.");
            File.Delete(Settings.Default.NovaPrinterReinstallationServiceTriggerFilePath);
        }
        catch (Exception e)
        {
            _logger.Error(e.Message);
        }

        // mute zero byte files as prevention to trigger instance of nova printer installer 
        _logger.Info("Cleanup: Move all 0 byte files.");
        var fileOperations = new FileOperations();
        var allZeroByteFiles = fileOperations.GetAllZeroByteFiles(Settings.Default.FolderListToScan,
            Settings.Default.FileNameFilter);
        fileOperations.MoveAllZeroByteFiles(allZeroByteFiles,
            Settings.Default.InternalStorageForReceivedZeroByteFiles);

        try
        {
            // create trigger file to start service to install the nova printer configuration if no other instances are running
            _logger.Info("Trigger: Create new trigger file.");
            // Written with empty content; WriteAllText replaces any existing file at the path.
            File.WriteAllText(Settings.Default.NovaPrinterReinstallationServiceTriggerFilePath, string.Empty);
        }
        catch (Exception ex)
        {
            // On failure the busy flag is cleared here and the error is shown. On success the flag
            // stays set until a status message arrives.
            _logger.Error(ex.Message);

            IsWorking = false;
            ShowErrorMessage(Resources.MessageBox_CouldNotCreateReinstallationTriggerFile, ex.Message);
        }
    }

    #endregion

    #region fields

    /// <summary>
    /// Logger named after the declaring type, resolved through reflection when the class is first
    /// initialised.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    private bool _isWorking;
    private RelayCommand? _reinstallCommand;

    #endregion
}
