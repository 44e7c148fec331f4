/*
 * Lets the user edit a working copy of the saved user settings in a WPF settings tab, then either
 * save it or throw it away. The constructor copies the singleton's current settings into a private
 * UserSettingsModel. Bound properties read and write that copy and raise change notifications for
 * the derived display strings, the example save path and the example file name. Confirm checks the
 * copy against a set of rules and then awaits the application service's UpdateUserSettings; cancel
 * rebuilds the copy from the singleton. Messenger messages refresh the printer list and prompt
 * about unsaved changes when the tab is left, and the service's UserSettingsUpdated event reloads
 * the copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using PdfCenter.ApplicationServices;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.Platform;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Messages;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Modal.MessageBox;
using PdfCenter.UI.View.Modal.Prompt;
using PdfCenter.UI.View.Settings;

namespace PdfCenter.UI.ViewModel
{
  public class UserSettingsViewModel : ViewModelBase
  {
    /// <summary>
    /// Appended only to the example file names built for display in
    /// ConvertPdfOutputFileNameStructureToDisplayValue.
    /// </summary>
    private const string FileExtension = ".pdf";

    private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

    private readonly IApplicationService _applicationService;
    private readonly IInstalledPrintersService _installedPrintersService;
    /// <summary>
    /// Stays false if the platform query in the constructor throws, which makes IsOpenShellDevice
    /// true.
    /// </summary>
    private readonly bool _isXdPad;
    /// <summary>
    /// Read once in the constructor and placed between the order number and the original name in
    /// the example file name.
    /// </summary>
    private readonly string _separator;
    /// <summary>
    /// Holds the saved settings: the working copy is built from its CurrentSettings, compared
    /// against it and reloaded from it.
    /// </summary>
    private readonly UserSettingsSingleton _userSettingsSingleton;

    /// <summary>
    /// The command fields start null and are filled on the first read of their matching property.
    /// </summary>
    private RelayCommand _cancelCommand;
    private RelayCommand _confirmCommand;
    private RelayCommand _openDefaultSavePathCommand;
    private RelayCommand _setDefaultSavePathCommand;
    private RelayCommand _setOutputFileNameStructureCommand;
    private RelayCommand _showAutoSaveReceivedDocumentsCheckboxDisabledCommand;
    private RelayCommand _showDasNoteCommand;
    private RelayCommand _showSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabledCommand;
    private RelayCommand _showTooltipEnableAutoSaveNoteCommand;
    private RelayCommand _showTooltipEnableAutoUploadNoteCommand;

    public UserSettingsViewModel(
      UserSettingsSingleton userSettingsSingleton,
      IApplicationService applicationService,
      IInstalledPrintersService installedPrintersService,
      IPlatformInformationService platformInformationService)
    {
      _userSettingsSingleton = userSettingsSingleton;
      _applicationService = applicationService;
      _installedPrintersService = installedPrintersService;

      // Captured once, so a later change to the application setting is not seen by this instance.
      _separator = Settings.Default.FileNameSeparator;

      // Any exception from DeviceIsAPad is swallowed, and the device is then treated as not being
      // an XD-Pad.
      try
      {
        _isXdPad = platformInformationService.DeviceIsAPad;
      }
      catch (Exception)
      {
      }

      // Both registrations use this instance as recipient, so the tab-leaving prompt and the
      // printer refresh run here.
      Messenger.Default.Register<InstalledPrinterListUpdateMessage>(this, RefreshPrinterList);
      Messenger.Default.Register<UserSettingsStateDirtyMessage>(this, CancelOrConfirmOnLeavingUnsavedUserSettingsTab);

      // The working copy must exist before any bound property is read, because every property
      // getter goes through UserSettingsModel.
      InitializeUserSettingsModel(_userSettingsSingleton.CurrentSettings);

      // When the service reports updated settings, the working copy is rebuilt from the singleton,
      // which drops any unsaved edits.
      _applicationService.UserSettingsUpdated += Handle_ApplicationService_UserSettingsUpdated;
      // IsUploadEnabled is worked out only once, from platform information, a configured flag and
      // a country list, and is never re-evaluated.
      var uploadEnabledHelper = new UploadEnabledHelper(platformInformationService,
        Settings.Default.IsUploadEnabled, Settings.Default.UploadEnabledCountryList);
      IsUploadEnabled = uploadEnabledHelper.CheckIfUploadIsEnabled();
    }

    /// <summary>
    /// Determines whether the device is a open shell variant. Note that this does not check for
    /// the capability to use open shell, but the default areas it was created to support. In reverse.
    /// Meaning that it returns true for any and every device, except the Garritec XD-Pad.
    /// </summary>
    public bool IsOpenShellDevice => !_isXdPad;

    /// <summary>
    /// Gets or sets a value indicating whether [set garritec PDF printer as default printer].
    /// </summary>
    public bool SetGarritecPdfPrinterAsDefaultPrinter
    {
      // The setter writes to the working copy but raises no change notification.
      get => UserSettingsModel.SetDiagnosisPdfPrinterAsDefaultPrinter;
      set => UserSettingsModel.UpdateSetDiagnosisPdfPrinterAsDefaultPrinter(value);
    }

    /// <summary>
    /// The working copy behind all bound properties. Edits go through its Update methods, and
    /// reloads replace the whole instance.
    /// </summary>
    private UserSettingsModel UserSettingsModel { get; set; }

    #region Methods

    /// <summary>
    /// Initializes the user settings model.
    /// </summary>
    /// <param name="currentSettings">The current settings.</param>
    private void InitializeUserSettingsModel(UserSettingsModel currentSettings)
    {
      // A new instance is built, so the Update calls from the setters change this copy and not the
      // singleton's object. Arguments are positional: swapping two arguments of the same type,
      // such as the three folder levels or the boolean flags, would still compile but would mix up
      // settings.
      UserSettingsModel = new UserSettingsModel(
        currentSettings.Id,
        currentSettings.LastModified,
        currentSettings.PdfOutputPathSubLevelOne,
        currentSettings.PdfOutputPathSubLevelTwo,
        currentSettings.PdfOutputPathSubLevelThree,
        currentSettings.DefaultPaperPrinter,
        currentSettings.DuplexModeForVeryPdf,
        currentSettings.IsAutoPaperPrintReceivedDocument,
        currentSettings.IsAutoSaveReceivedDocument,
        currentSettings.IsAutoUploadReceivedDocument,
        currentSettings.IsDuplexModeForVeryPdf,
        currentSettings.PdfOutputPath,
        currentSettings.CloudService,
        currentSettings.ReducePdfFileList,
        currentSettings.SetDiagnosisPdfPrinterAsDefaultPrinter,
        currentSettings.ShowTooltipOnAutoSaveReceivedDocument,
        currentSettings.ShowTooltipOnAutoUploadReceivedDocument,
        currentSettings.TooltipOnAutoSaveReceivedDocumentDuration,
        currentSettings.TooltipOnAutoUploadReceivedDocumentDuration,
        currentSettings.PdfOutputFileNameStructure);
    }

    #endregion

    public bool IsAutoSaveReceivedDocument
    {
      // Like most setters here, this raises no notification; the bound control already shows the
      // new value.
      get => UserSettingsModel.IsAutoSaveReceivedDocument;
      set => UserSettingsModel.UpdateIsAutoSaveReceivedDocument(value);
    }

    /// <summary>
    /// Recomputed on every read. The PdfOutputFileNameStructure setter raises its notification.
    /// </summary>
    public string PdfFileNamePattern => ConvertPdfOutputFileNameStructureToDisplayValue();

    public FileNameStructure PdfOutputFileNameStructure
    {
      get => UserSettingsModel.PdfOutputFileNameStructure;
      set
      {
        // Both raises are needed because PdfFileNamePattern is derived from the structure; without
        // the second one, the example name would stay stale.
        UserSettingsModel.UpdatePdfOutputFileNameStructure(value);
        RaisePropertyChanged(() => PdfOutputFileNameStructure);
        RaisePropertyChanged(() => PdfFileNamePattern);
      }
    }

    public string PDFOutputPath
    {
      // A null or empty stored path shows the configured fallback, but the model keeps its empty
      // value, so saving keeps it empty.
      get => !string.IsNullOrEmpty(UserSettingsModel.PdfOutputPath) ? UserSettingsModel.PdfOutputPath : Settings.Default.FallbackPDFOutputPath;
      set
      {
        UserSettingsModel.UpdatePdfOutputPath(value);
        RaisePropertyChanged(() => PDFOutputPath);
        // The path pattern starts with the base path, so it must be refreshed whenever the path
        // changes.
        RaisePropertyChanged(() => PdfOutputPathPattern);
      }
    }

    /// <summary>
    /// Recomputed on each read from the base path and the three folder levels.
    /// </summary>
    public string PdfOutputPathPattern => GetPdfOutputPathWithStructure();

    public FolderLevelOptions PdfOutputPathSubLevelOne
    {
      get => UserSettingsModel.PdfOutputPathSubLevelOne;
      set
      {
        // Only the derived pattern is announced, not the level property itself.
        UserSettingsModel.UpdatePdfOutputPathSubLevelOne(value);
        RaisePropertyChanged(() => PdfOutputPathPattern);
      }
    }

    public FolderLevelOptions PdfOutputPathSubLevelThree
    {
      get => UserSettingsModel.PdfOutputPathSubLevelThree;
      set
      {
        UserSettingsModel.UpdatePdfOutputPathSubLevelThree(value);
        RaisePropertyChanged(() => PdfOutputPathPattern);
      }
    }

    public FolderLevelOptions PdfOutputPathSubLevelTwo
    {
      get => UserSettingsModel.PdfOutputPathSubLevelTwo;
      set
      {
        UserSettingsModel.UpdatePdfOutputPathSubLevelTwo(value);
        RaisePropertyChanged(() => PdfOutputPathPattern);
      }
    }

    public bool ShowTooltipOnAutoSaveReceivedDocument
    {
      get => UserSettingsModel.ShowTooltipOnAutoSaveReceivedDocument;
      set => UserSettingsModel.UpdateShowTooltipOnAutoSaveReceivedDocument(value);
    }

    public int TooltipOnAutoSaveReceivedDocumentDuration
    {
      get => UserSettingsModel.TooltipOnAutoSaveReceivedDocumentDuration;
      set => UserSettingsModel.UpdateTooltipOnAutoSaveReceivedDocumentDuration(value);
    }

    /// <summary>
    /// Joins the display labels of the three folder levels in order. A level whose option has no
    /// case here adds no part, so for example Date, none, OrderNumberAsPart gives "&lt;Date
    /// label&gt;\&lt;OrderNumberAsPart label&gt;".
    /// </summary>
    private string ConvertFolderSystemOptionToDisplayValue()
    {
      var pathParts = new List<string>();

      // The three switches are identical. An option with no case here, such as a none value, adds
      // no segment for that level.
      switch (PdfOutputPathSubLevelOne)
      {
        case FolderLevelOptions.Date:
          pathParts.Add(Resources.Label_Date);
          break;

        case FolderLevelOptions.VehicleId:
          pathParts.Add(Resources.Label_VehicleIdExclusive);
          break;

        case FolderLevelOptions.VehicleIdAsPart:
          pathParts.Add(Resources.Label_VehicleIdInclusive);
          break;

        case FolderLevelOptions.OrderNumber:
          pathParts.Add(Resources.Label_OrderNumberExclusive);
          break;

        case FolderLevelOptions.OrderNumberAsPart:
          pathParts.Add(Resources.Label_OrderNumberInclusive);
          break;
      }

      switch (PdfOutputPathSubLevelTwo)
      {
        case FolderLevelOptions.Date:
          pathParts.Add(Resources.Label_Date);
          break;

        case FolderLevelOptions.VehicleId:
          pathParts.Add(Resources.Label_VehicleIdExclusive);
          break;

        case FolderLevelOptions.VehicleIdAsPart:
          pathParts.Add(Resources.Label_VehicleIdInclusive);
          break;

        case FolderLevelOptions.OrderNumber:
          pathParts.Add(Resources.Label_OrderNumberExclusive);
          break;

        case FolderLevelOptions.OrderNumberAsPart:
          pathParts.Add(Resources.Label_OrderNumberInclusive);
          break;
      }

      switch (PdfOutputPathSubLevelThree)
      {
        case FolderLevelOptions.Date:
          pathParts.Add(Resources.Label_Date);
          break;

        case FolderLevelOptions.VehicleId:
          pathParts.Add(Resources.Label_VehicleIdExclusive);
          break;

        case FolderLevelOptions.VehicleIdAsPart:
          pathParts.Add(Resources.Label_VehicleIdInclusive);
          break;

        case FolderLevelOptions.OrderNumber:
          pathParts.Add(Resources.Label_OrderNumberExclusive);
          break;

        case FolderLevelOptions.OrderNumberAsPart:
          pathParts.Add(Resources.Label_OrderNumberInclusive);
          break;
      }

      // Joins the labels with the Windows path separator. With no labels it returns an empty
      // string.
      return Path.Combine(pathParts.ToArray());
    }

    /// <summary>
    /// Builds an example file name for display only, e.g. with separator "_" OrderNumberAsPrefix gives
    /// "&lt;order number label&gt;_&lt;original file name label&gt;.pdf".
    /// </summary>
    private string ConvertPdfOutputFileNameStructureToDisplayValue()
    {
      // For example, separator "_" with OrderNumberAsPostfix gives "<original label>_<order
      // label>.pdf". Freestyle shows only its label, with no extension, and uses an empty string
      // if the label is null. OriginalNameOnly and any other value fall through to the default.
      switch (PdfOutputFileNameStructure)
      {
        case FileNameStructure.OrderNumberAsPrefix:
          return Resources.Label_OrderNumber + _separator + Resources.Label_OriginalFileName + FileExtension;

        case FileNameStructure.OrderNumberAsPostfix:
          return Resources.Label_OriginalFileName + _separator + Resources.Label_OrderNumber + FileExtension;

        case FileNameStructure.Freestyle:
          return Resources.Label_Freestyle ?? string.Empty;

        case FileNameStructure.OriginalNameOnly:
        default:
          return Resources.Label_OriginalFileName + FileExtension;
      }
    }

    private string GetPdfOutputPathWithStructure()
    {
      // Uses the same fallback rule as the PDFOutputPath getter, so the pattern and the path field
      // always start the same.
      var basePath = string.IsNullOrEmpty(UserSettingsModel.PdfOutputPath) ? Settings.Default.FallbackPDFOutputPath : UserSettingsModel.PdfOutputPath;
      var subPathNames = ConvertFolderSystemOptionToDisplayValue();
      // Adds a backslash only if one is missing. "C:\Out" with "Date\Order" gives
      // "C:\Out\Date\Order", and "C:\Out\" gives the same result. With no folder levels the result
      // ends in a backslash.
      return !basePath.EndsWith("\\") ? basePath + "\\" + subPathNames : basePath + subPathNames;
    }

    public DuplexMode DuplexModeForVeryPdf
    {
      // The IsDuplexModeForVeryPdf setter also raises this property, so the mode control re-reads
      // when the flag changes.
      get => UserSettingsModel.DuplexModeForVeryPdf;
      set => UserSettingsModel.UpdateDuplexModeForVeryPdf(value);
    }

    public bool IsAutoPaperPrintReceivedDocument
    {
      get => UserSettingsModel.IsAutoPaperPrintReceivedDocument;
      set => UserSettingsModel.UpdateIsAutoPaperPrintReceivedDocument(value);
    }

    public bool IsDuplexModeForVeryPdf
    {
      get => UserSettingsModel.IsDuplexModeForVeryPdf;
      set
      {
        UserSettingsModel.UpdateIsDuplexModeForVeryPdf(value);
        RaisePropertyChanged(() => IsDuplexModeForVeryPdf);
        RaisePropertyChanged(() => DuplexModeForVeryPdf);
      }
    }

    public List<string> PaperPrinters
    {
      get
      {
        try
        {
          // A new list, sorted with the default string comparer, is built on every read.
          return _installedPrintersService.InstalledPrinters.OrderBy(s => s).ToList();
        }
        catch (ArgumentNullException)
        {
          // OrderBy throws ArgumentNullException when InstalledPrinters is null, and the binding
          // then gets a null list.
          return null;
        }
      }
    }

    public string SelectedPrinter
    {
      get => UserSettingsModel.DefaultPaperPrinter;
      set
      {
        // A null or empty value is ignored while a printer is already set. For example, with
        // current "A" and value null, "A" is kept; with current "" and value "", it is stored. No
        // notification is raised.
        if (!string.IsNullOrEmpty(value) || string.IsNullOrEmpty(SelectedPrinter))
        {
          UserSettingsModel.UpdateDefaultPaperPrinter(value);
        }
      }
    }

    private void RefreshPrinterList(InstalledPrinterListUpdateMessage message)
    {
      // BeginInvoke queues the notification on the UI dispatcher, so the message can arrive on any
      // thread. If Dispatcher is null, nothing is raised.
      System.Windows.Application.Current.Dispatcher?.BeginInvoke(new Action(() =>
        {
          RaisePropertyChanged(() => PaperPrinters);
        })
      );
    }

    public CloudService CloudService
    {
      get => UserSettingsModel.CloudService;
      set => UserSettingsModel.UpdateCloudService(value);
    }

    public bool IsAutoUploadReceivedDocument
    {
      get => UserSettingsModel.IsAutoUploadReceivedDocument;
      set => UserSettingsModel.UpdateIsAutoUploadReceivedDocument(value);
    }

    /// <summary>
    /// Set only in the constructor, from UploadEnabledHelper.
    /// </summary>
    public bool IsUploadEnabled { get; }

    public bool ShowTooltipOnAutoUploadReceivedDocument
    {
      get => UserSettingsModel.ShowTooltipOnAutoUploadReceivedDocument;
      set => UserSettingsModel.UpdateShowTooltipOnAutoUploadReceivedDocument(value);
    }

    public int TooltipOnAutoUploadReceivedDocumentDuration
    {
      get => UserSettingsModel.TooltipOnAutoUploadReceivedDocumentDuration;
      set => UserSettingsModel.UpdateTooltipOnAutoUploadReceivedDocumentDuration(value);
    }

    public string DisplayedTitle => Resources.Header_Settings;

    /// <summary>
    /// Each read loads the image again through ResourceHelper.
    /// </summary>
    public BitmapImage SelectedIconImage => ResourceHelper.LoadImageFromResources("tab_settings_act.png");
    public BitmapImage UnselectedIconImage => ResourceHelper.LoadImageFromResources("tab_settings_inact.png");

    #region Commands

    public RelayCommand CancelCommand
    {
      // Every command property follows this pattern: it is created on first access, and the same
      // instance is returned after that.
      get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel)); }
    }

    public RelayCommand ConfirmCommand
    {
      get { return _confirmCommand ?? (_confirmCommand = new RelayCommand(OnConfirm)); }
    }

    public RelayCommand OpenDefaultSavePathCommand
    {
      get { return _openDefaultSavePathCommand ?? (_openDefaultSavePathCommand = new RelayCommand(OnOpenDefaultSavePath)); }
    }

    public RelayCommand SetDefaultSavePathCommand
    {
      get { return _setDefaultSavePathCommand ?? (_setDefaultSavePathCommand = new RelayCommand(OnSetDefaultSavePath)); }
    }

    public RelayCommand SetOutputFileNameStructureCommand
    {
      get { return _setOutputFileNameStructureCommand ?? (_setOutputFileNameStructureCommand = new RelayCommand(OnSetOutputFileNameStructure)); }
    }

    public RelayCommand ShowAutoSaveReceivedDocumentsCheckboxDisabledCommand
    {
      get { return _showAutoSaveReceivedDocumentsCheckboxDisabledCommand ?? (_showAutoSaveReceivedDocumentsCheckboxDisabledCommand = new RelayCommand(OnShowAutoSaveReceivedDocumentsCheckboxDisabled)); }
    }

    public RelayCommand ShowDasNoteCommand
    {
      get { return _showDasNoteCommand ?? (_showDasNoteCommand = new RelayCommand(OnShowDasNote)); }
    }

    public RelayCommand ShowSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabledCommand
    {
      get { return _showSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabledCommand ?? (_showSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabledCommand = new RelayCommand(OnShowSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabled)); }
    }

    public RelayCommand ShowTooltipEnableAutoSaveNoteCommand
    {
      get { return _showTooltipEnableAutoSaveNoteCommand ?? (_showTooltipEnableAutoSaveNoteCommand = new RelayCommand(OnShowTooltipEnabledForAutoSaveNote)); }
    }

    public RelayCommand ShowTooltipEnableAutoUploadNoteCommand
    {
      get { return _showTooltipEnableAutoUploadNoteCommand ?? (_showTooltipEnableAutoUploadNoteCommand = new RelayCommand(OnShowTooltipEnabledForAutoUploadNote)); }
    }

    #endregion

    private void OnSetOutputFileNameStructure()
    {
      // The dialog starts with the current structure, and its result is applied only if the dialog
      // was not cancelled.
      var viewModel = new FileNameStructureSelectionViewModel(PdfOutputFileNameStructure);

      var view = new FileNameStructureSelectionView { DataContext = viewModel };
      view.ShowDialog();

      if (viewModel.Cancelled)
      {
        return;
      }

      // Goes through the property setter so that the example file name is refreshed as well.
      PdfOutputFileNameStructure = viewModel.SelectedFileNameStructure;
    }

    private void CancelOrConfirmOnLeavingUnsavedUserSettingsTab(UserSettingsStateDirtyMessage message)
    {
      // Depends on UserSettingsModel.Equals. When the copy matches the saved settings, there is no
      // prompt, only an optional minimize, and no tab message is sent.
      if (UserSettingsModel.Equals(_userSettingsSingleton.CurrentSettings))
      {
        HandleMinimizeRequest(message);
        return;
      }

      // With the cancel button hidden, the prompt offers only Save or Don't save.
      var viewModel = new CustomOptionPromptViewModel
      {
        OptionOneButtonLabel = Resources.Btn_Save,
        OptionTwoButtonLabel = Resources.Btn_NoSave,
        Question = Resources.Label_SaveSettingChanges,
        WindowHeader = Resources.Title_SettingsChanged,
        CancelButtonIsVisible = false
      };

      var customOptionPromptView = new CustomOptionPromptView();
      customOptionPromptView.SetViewModel(viewModel);

      try
      {
        // SingleOrDefault throws if more than one window is active, and the catch then uses the
        // main window. If no window is active, Owner becomes null.
        customOptionPromptView.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
      }
      catch (Exception)
      {
        customOptionPromptView.Owner = Application.Current.MainWindow;
      }

      customOptionPromptView.ShowDialog();

      // Any other result, such as closing the prompt, neither saves nor discards, so the edits
      // stay in the copy.
      switch (customOptionPromptView.Result)
      {
        case CustomOptionPromptResult.OptionOne:
          // OnConfirm requests the minimize itself, and only after validation and the save
          // succeed. If the copy is invalid, the error box is shown and the edits stay.
          OnConfirm(message);
          break;

        case CustomOptionPromptResult.OptionTwo:
          // Discards the edits and shows the undo message before any requested minimize.
          Cancel(true);
          HandleMinimizeRequest(message);
          break;
      }

      // Sent after the prompt whatever the user chose, so the tab selection stays in step with the
      // tab the user was leaving for.
      var msg = new TabSelectionRequiredMessage(message.TargetWindowTab);
      Logger.Debug($"Sending message TabSelectionRequired with '{message.TargetWindowTab}' to keep ui in sync.");
      Messenger.Default.Send(msg);
    }

    private void Handle_ApplicationService_UserSettingsUpdated(object sender, EventArgs e)
    {
      InitializeUserSettingsModel(_userSettingsSingleton.CurrentSettings);
      // A null property name tells WPF that every property changed, so all bindings re-read from
      // the new copy.
      RaisePropertyChanged(null);
    }

    private void HandleMinimizeRequest(UserSettingsStateDirtyMessage message)
    {
      // A null message comes from the Confirm button, so saving through the button never minimizes
      // the window.
      if (message == null || !message.NeedMinimizeMessage)
      {
        return;
      }

      Messenger.Default.Send(new MinimizeWindowMessage());
    }

    #region Base Command Callbacks

    private void OnConfirm()
    {
      // Passing null means no minimize request after the save.
      OnConfirm(null);
    }

    private async void OnConfirm(UserSettingsStateDirtyMessage message)
    {
      string configErrorMessage;
      // Only a copy that passes every rule is sent to the service. Otherwise, all failures are
      // shown together and the edits are kept.
      if (UserSettingsAreValid(out configErrorMessage))
      {
        // The method is async void, so the caller, including the prompt handler, goes on and sends
        // its tab message before this save has finished. A failed save shows the save error.
        try
        {
          // The working copy itself is passed to the service.
          await _applicationService.UpdateUserSettings(UserSettingsModel);
        }
        catch (Exception exception)
        {
          Logger.Error(exception);
          new SimpleMessageBoxView { DataContext = new SimpleMessageBoxViewModel(Resources.MessageBox_SaveSettingsError, SimpleMessageBoxType.Info, Resources.Btn_Ok) }.ShowDialog();
          return;
        }

        // The success message is shown before the optional minimize.
        var resultHelper = new ShowResultHelper();
        Logger.Info("ShowSuccessMessageBox with message (MessageBox_SettingsSavedSuccessfully) " + Resources.MessageBox_SettingsSavedSuccessfully);
        resultHelper.ShowSuccessMessageBox(Resources.MessageBox_SettingsSavedSuccessfully, null);

        HandleMinimizeRequest(message);
      }
      else
      {
        Logger.Info("Show SimpleMessageBoxView with message (MessageBox_SaveSettingsError)" + Resources.MessageBox_SaveSettingsError);
        // Shows the general save error followed by each failed rule, one per line.
        var viewModel = new SimpleMessageBoxViewModel(Resources.MessageBox_SaveSettingsError + Environment.NewLine + configErrorMessage, SimpleMessageBoxType.Info, Resources.Btn_Ok);
        var simpleMessageBoxView = new SimpleMessageBoxView { DataContext = viewModel };
        simpleMessageBoxView.ShowDialog();
      }
    }

    private bool UserSettingsAreValid(out string configErrorMessage)
    {
      configErrorMessage = string.Empty;
      var result = true;

      // Each rule that fails sets result to false and appends its text, with a newline in front
      // only when text is already there.
      if (IsAutoPaperPrintReceivedDocument && string.IsNullOrEmpty(SelectedPrinter))
      {
        configErrorMessage = string.Format(Resources.MessageBox_NoPrinterSelectedForOptionAutoPrint, Resources.Label_AutoPaperPrintReceivedDocuments);
        result = false;
      }

      if (IsAutoUploadReceivedDocument && CloudService == CloudService.None)
      {
        if (!string.IsNullOrEmpty(configErrorMessage))
        {
          configErrorMessage += Environment.NewLine;
        }

        configErrorMessage += string.Format(Resources.MessageBox_NoCloudServiceSelectedForOptionAutoUpload, Resources.Label_AutoUploadReceivedDocuments);
        result = false;
      }

      if (ShowTooltipOnAutoSaveReceivedDocument)
      {
        // Checked only when the tooltip is enabled. The valid range is 1 to 10 inclusive, so 0 and
        // 11 fail and 10 passes.
        if (TooltipOnAutoSaveReceivedDocumentDuration < 1 || TooltipOnAutoSaveReceivedDocumentDuration > 10)
        {
          if (!string.IsNullOrEmpty(configErrorMessage))
          {
            configErrorMessage += Environment.NewLine;
          }

          configErrorMessage += Resources.MessageBox_TooltipOnAutoSaveReceivedDocumentDurationNotValid;
          result = false;
        }
      }

      if (ShowTooltipOnAutoUploadReceivedDocument)
      {
        // The same 1 to 10 range applies to the upload tooltip, and again only when it is enabled.
        if (TooltipOnAutoUploadReceivedDocumentDuration < 1 || TooltipOnAutoUploadReceivedDocumentDuration > 10)
        {
          if (!string.IsNullOrEmpty(configErrorMessage))
          {
            configErrorMessage += Environment.NewLine;
          }

          configErrorMessage += Resources.MessageBox_TooltipOnAutoSaveReceivedDocumentDurationNotValid;
          result = false;
        }
      }

      // Turning duplex on requires a mode other than None.
      if (IsDuplexModeForVeryPdf && DuplexModeForVeryPdf == DuplexMode.None)
      {
        if (!string.IsNullOrEmpty(configErrorMessage))
        {
          configErrorMessage += Environment.NewLine;
        }

        configErrorMessage += Resources.MessageBox_DuplexModeForVeryPdfNotValid;
        result = false;
      }

      return result;
    }

    private void Cancel(bool showMessageBox)
    {
      // Rebuilds the copy from the saved settings and refreshes every binding, which throws away
      // all unsaved edits.
      InitializeUserSettingsModel(_userSettingsSingleton.CurrentSettings);
      RaisePropertyChanged(null);

      if (showMessageBox)
      {
        Logger.Info("ShowSuccessMessageBox with message (MessageBox_UndoSettingsSuccessfully) " + Resources.MessageBox_UndoSettingsSuccessfully);
        var resultHelper = new ShowResultHelper();
        resultHelper.ShowSuccessMessageBox(Resources.MessageBox_UndoSettingsSuccessfully, null);
      }
    }

    private void OnCancel()
    {
      Cancel(true);
    }

    private void OnOpenDefaultSavePath()
    {
      try
      {
        // Opens Explorer at the displayed path, using the fallback if the stored path is empty.
        // Any failure is only logged.
        Process.Start("explorer.exe", PDFOutputPath);
      }
      catch (Exception exception)
      {
        Logger.Error(exception);
      }
    }

    private void OnSetDefaultSavePath()
    {
      // The first dialog chooses between cancelling, picking only a base folder, or picking a base
      // folder plus a folder structure.
      var defaultSaveFolderStructureViewModel = new DefaultSavePathSelectionViewModel();

      var view = new DefaultSavePathSelectionView { DataContext = defaultSaveFolderStructureViewModel };
      view.ShowDialog();

      if (defaultSaveFolderStructureViewModel.Cancelled)
      {
        return;
      }

      // If the dialog was not cancelled but neither option is set, both blocks are skipped and
      // nothing changes.
      if (defaultSaveFolderStructureViewModel.OnlyBaseFolderSelected || defaultSaveFolderStructureViewModel.BaseFolderAndStructureSelected)
      {
        var folderBrowserDialog = new CommonOpenFileDialog
        {
          Title = Resources.Label_ChooseSavePathInExplorer,
          AllowNonFileSystemItems = false,
          Multiselect = false,
          IsFolderPicker = true
        };
        if (defaultSaveFolderStructureViewModel.BaseFolderAndStructureSelected)
        {
          folderBrowserDialog.Title = Resources.Label_FolderStructureSettingsPossible;
        }

        // Closing the folder picker without OK ends the whole flow, so the structure dialog is not
        // shown.
        if (folderBrowserDialog.ShowDialog() == CommonFileDialogResult.Ok)
        {
          var selectedFolderPath = folderBrowserDialog.FileName;
          // A blank or whitespace-only selection keeps the current path, but the flow still goes
          // on to the structure dialog.
          if (!string.IsNullOrEmpty(selectedFolderPath) && !string.IsNullOrWhiteSpace(selectedFolderPath))
          {
            PDFOutputPath = selectedFolderPath;
          }
        }
        else
        {
          return;
        }
      }

      if (defaultSaveFolderStructureViewModel.BaseFolderAndStructureSelected)
      {
        // The structure dialog starts with the current levels and the path just chosen, or the
        // fallback path.
        var folderStructureViewModel = new FolderStructureSelectionViewModel(PdfOutputPathSubLevelOne, PdfOutputPathSubLevelTwo, PdfOutputPathSubLevelThree, PDFOutputPath);
        var folderStructureView = new FolderStructureSelectionView { DataContext = folderStructureViewModel };
        folderStructureView.ShowDialog();

        if (folderStructureViewModel.Cancelled)
        {
          return;
        }

        // Each level setter refreshes PdfOutputPathPattern, so the example path is updated once
        // per level.
        PdfOutputPathSubLevelOne = folderStructureViewModel.SelectedAsLevelOne;
        PdfOutputPathSubLevelTwo = folderStructureViewModel.SelectedAsLevelTwo;
        PdfOutputPathSubLevelThree = folderStructureViewModel.SelectedAsLevelThree;
      }
    }

    private void OnShowAutoSaveReceivedDocumentsCheckboxDisabled()
    {
      ShowInfoBox(Resources.MessageBox_ShowAutoSaveReceivedDocumentsCheckboxDisabled);
    }

    private void OnShowDasNote()
    {
      ShowInfoBox(Resources.MessageBox_DASDefaultPrinterNote);
    }

    private void OnShowSetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabled()
    {
      ShowInfoBox(Resources.MessageBox_SetGarritecPdfPrinterAsDefaultPrinterCheckboxDisabled);
    }

    private void OnShowTooltipEnabledForAutoSaveNote()
    {
      ShowInfoBox(Resources.MessageBox_ShowTooltipEnabledNote);
    }

    private void OnShowTooltipEnabledForAutoUploadNote()
    {
      ShowInfoBox(Resources.MessageBox_ShowTooltipEnabledNoteForAutoUpload);
    }

    /// <summary>
    /// All the info notes use this modal box with a single OK button, and it blocks until the user
    /// closes it.
    /// </summary>
    private void ShowInfoBox(string message)
    {
      var simpleMessageBoxViewModel = new SimpleMessageBoxViewModel(message, SimpleMessageBoxType.Info, Resources.Btn_Ok);
      var simpleMessageBoxView = new SimpleMessageBoxView { DataContext = simpleMessageBoxViewModel };
      simpleMessageBoxView.ShowDialog();
    }

    #endregion Base Command Callbacks
  }
}
