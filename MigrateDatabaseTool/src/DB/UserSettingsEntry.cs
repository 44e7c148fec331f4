/*
 * Creates and maintains the single user-settings row in the application database. When the table
 * is empty, InitializeUserSettings fills it from an XML backup file if one exists, or from
 * built-in defaults; if the import throws, it falls back to the defaults.
 * MigrateUserSettingsToPdfCenter runs only on pad devices. It compares the operating system's
 * default printer and the stored flag, rewrites the first row through UpdateUserSettingValues, and
 * makes the own printer the system default only after that write succeeds. Each method opens its
 * own short-lived ApplicationDbContext at the configured database location, and every read uses
 * the first row.
 */
using System;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Common.Logging;
using MigrateDatabaseTool.Properties;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.Platform;
using Polly;
using SystemInterface.IO;
using UserSettingsMigrationType = PdfCenter.Infrastructure.FS.ApplicationFlags.UserSettingsMigrationType;

namespace MigrateDatabaseTool.DB;

public class UserSettingsEntry
{
    /// <summary>
    /// Injected collaborators. They are used for the backup-file existence check, platform
    /// detection, and reading or changing the operating system's default printer.
    /// </summary>
    private readonly IDefaultPrinter _defaultPrinter;
    private readonly IFile _fileInstance;
    private readonly IPlatformInformationService _platformInformationService;
    /// <summary>
    /// Reflection resolves the declaring type, so the logger is named after UserSettingsEntry.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    public UserSettingsEntry(IFile fileInstance, IPlatformInformationService platformInformationService, IDefaultPrinter defaultPrinter)
    {
        _fileInstance = fileInstance;
        _platformInformationService = platformInformationService;
        _defaultPrinter = defaultPrinter;
    }

    /// <summary>
    /// Seeds only an empty table, so an existing row is never overwritten here. The backup file's
    /// existence picks import or defaults, and the pad flag is passed down to whichever one runs.
    /// </summary>
    public void InitializeUserSettings()
    {
        Logger.Info("Initialize User Settings if needed.");
        using var dbContext = new ApplicationDbContext(Settings.Default.DatabaseLocation);
        // Every row is loaded just to count them, so any count above zero means there is nothing
        // to do.
        var settingsEntryCount = dbContext.UserSettings.ToList().Count;
        if (settingsEntryCount == 0)
        {
            Logger.Info("User Settings not initialized yet.");
            if (_fileInstance.Exists(Settings.Default.PrintSettingsBackupFilePath))
            {
                // DeviceIsAPad() turns a platform-detection exception into false, so
                // initialization goes on with non-pad values.
                ImportUserSettingsBackupFile(DeviceIsAPad());
            }
            else
                SetUserSettingsDefaultValues(DeviceIsAPad());
        }
        else
            Logger.Info("User Settings already initialized. Nothing to do.");
    }

    /// <summary>
    /// Reads the flag from the first row. An empty table makes First throw, and that exception is
    /// caught like a database error, so the caller gets false in both cases.
    /// </summary>
    public bool IsVirtualPrinterAlreadySetAsDesiredSystemWideDefault()
    {
        try
        {
            using var dbContext = new ApplicationDbContext(Settings.Default.DatabaseLocation);
            var userSettingsList = dbContext.UserSettings.ToList();
            return userSettingsList.First().SetDiagnosisPdfPrinterAsDefaultPrinter;
        }
        catch (Exception ex)
        {
            Logger.Warn("Could not retrieve value from database: UserSettings : SetDiagnosisPdfPrinterAsDefaultPrinter. Will return 'false'.", ex);
            return false;
        }
    }

    /// <summary>
    /// Returns an empty MigrationResult when it does nothing. Otherwise it returns whether the row
    /// was written and which kind of migration was chosen.
    /// </summary>
    public async Task<MigrationResult> MigrateUserSettingsToPdfCenter()
    {
        Logger.Info("Switch to Diagnosis PDF Printer if needed.");

        // Reads the property directly instead of calling DeviceIsAPad(), so an exception from the
        // platform service reaches the caller here.
        if (_platformInformationService.DeviceIsAPad == false)
        {
            Logger.Info("Switch is prohibited on this platform.");
            return new MigrationResult();
        }

        var alreadySetAsSystemDefault = _defaultPrinter.IsVirtualPrinterAlreadySetAsSystemWideDefault();
        var alreadySetAsDesiredSystemDefault = IsVirtualPrinterAlreadySetAsDesiredSystemWideDefault();

        // The skip needs both conditions. For example, if the OS default is already the own
        // printer but the stored flag is false, the row is still rewritten and the default is set
        // again.
        if (alreadySetAsSystemDefault && alreadySetAsDesiredSystemDefault)
        {
            Logger.Info("Already switched to Diagnosis PDF Printer. Nothing to do.");
            return new MigrationResult();
        }

        // The current system default name is captured before SetOwnPrinterAsSystemDefault replaces
        // it, so it can be kept as the paper printer.
        var systemWideDefaultPrinterName = _defaultPrinter.SystemWide;
        bool updated;
        UserSettingsMigrationType migrationType;
        // A possible paper printer is stored as DefaultPaperPrinter with auto paper print switched
        // on. Otherwise printerName is null and setAutoPrint is omitted, so the existing paper
        // printer and auto-print flag stay unchanged.
        if (_defaultPrinter.IsAPossiblePaperPrinterName(systemWideDefaultPrinterName))
        {
            // Set Diagnosis PDF Printer as default printer and automatically activate "Printer (real)" check box with the selection of the currently selected printer.
            updated = UpdateUserSettingValues(
                true,
                true,
                systemWideDefaultPrinterName,
                true);
            migrationType = UserSettingsMigrationType.SaveAndPrint;
        }
        else
        {
            // Set Diagnosis PDF Printer as default printer only.
            updated = UpdateUserSettingValues(true, true, null);
            migrationType = UserSettingsMigrationType.Save;
        }

        // The OS default changes only after the database write succeeds. On failure the result
        // still carries the chosen migrationType, with updated set to false.
        if (updated)
        {
            await _defaultPrinter.SetOwnPrinterAsSystemDefault();
        }

        return new MigrationResult(updated, migrationType);
    }

    /// <summary>
    /// Saves the row before it returns. Any exception is caught and logged here, and the method
    /// never rethrows.
    /// </summary>
    private void AddUserSettingsEntry(UserSettings updatedSettings)
    {
        Logger.Trace("enter AddUserSettingsEntry");
        try
        {
            using (var context = new ApplicationDbContext(Properties.Settings.Default.DatabaseLocation))
            {
                context.UserSettings.Add(updatedSettings);
                context.SaveChanges();
            }

            // Reached only after SaveChanges returns.
            Logger.Info("Initial user settings entry added to database.");
        }
        catch (Exception exception)
        {
            Logger.Error("Could not add initial user settings entry to database!");
            Logger.Error(exception.Message);
        }
    }

    /// <summary>
    /// Any exception from the platform service becomes false. Callers then store
    /// SetDiagnosisPdfPrinterAsDefaultPrinter as false and, on import, read it from the backup.
    /// </summary>
    private bool DeviceIsAPad()
    {
        try
        {
            return _platformInformationService.DeviceIsAPad;
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            Logger.Info("Will continue with the assumption that this device is no ElveLin Pad.");
            return false;
        }
    }

    /// <summary>
    /// Looks up each setting by name, and a missing setting gets its default. A parse failure in
    /// any bool, enum or int value throws and sends the whole import to the default values, not a
    /// partial import.
    /// </summary>
    private void ImportUserSettingsBackupFile(bool deviceIsAPad)
    {
        Logger.Info("Try to import values from user.config. Please note: some of the values are replaced by their defaults.");

        try
        {
            // Descendants() returns every element under the root, and Elements("setting") keeps
            // their children named setting. So settings are collected from any nesting depth and
            // any section. A missing attribute or value element gives null.
            var userConfig = XElement.Load(Settings.Default.PrintSettingsBackupFilePath)
                .Descendants()
                .Elements("setting")
                .Select(setting => new
                {
                    name = setting.Attribute("name")?.Value,
                    value = setting.Element("value")?.Value
                })
                .ToList();

            // When a name occurs more than once, First takes the earliest value. Missing booleans
            // default in two ways: ReducePdfFileList and ShowTooltipOnAutoSaveReceivedDocument
            // become true (!Any || parse), while IsAutoPaperPrintReceivedDocument and
            // IsDuplexModeForVeryPdf become false (Any && parse). For example, an absent
            // ReducePdfFileList gives true, and a value of "False" gives false. PdfOutputPath is
            // read from the literal key "PDFOutputPath", and IsAutoSaveReceivedDocument is always
            // true.
            var migratedSettings = new UserSettings
            {
                DefaultPaperPrinter = userConfig.Any(s => s.name.Equals(nameof(UserSettings.DefaultPaperPrinter)))
                    ? userConfig.First(s => s.name.Equals(nameof(UserSettings.DefaultPaperPrinter))).value
                    : string.Empty,
                DefaultFolderSystemOption = userConfig.Any(s => s.name.Equals(nameof(UserSettings.DefaultFolderSystemOption)))
                    ? (FolderSystemOptions)Enum.Parse(typeof(FolderSystemOptions), userConfig.First(s => s.name.Equals(nameof(UserSettings.DefaultFolderSystemOption))).value)
                    : FolderSystemOptions.OptionDateFIN,
                ReducePdfFileList = !userConfig.Any(s => s.name.Equals(nameof(UserSettings.ReducePdfFileList))) ||
                                    bool.Parse(userConfig.First(s => s.name.Equals(nameof(UserSettings.ReducePdfFileList))).value),
                IsAutoPaperPrintReceivedDocument = userConfig.Any(s => s.name.Equals(nameof(UserSettings.IsAutoPaperPrintReceivedDocument))) &&
                                                   bool.Parse(userConfig.First(s => s.name.Equals(nameof(UserSettings.IsAutoPaperPrintReceivedDocument))).value),
                IsAutoSaveReceivedDocument = true,
                PdfOutputPath = userConfig.Any(s => s.name.Equals("PDFOutputPath"))
                    ? userConfig.First(s => s.name.Equals("PDFOutputPath")).value
                    : Settings.Default.FallbackPDFOutputPath,
                DuplexModeForVeryPdf = userConfig.Any(s => s.name.Equals(nameof(UserSettings.DuplexModeForVeryPdf)))
                    ? (DuplexMode)Enum.Parse(typeof(DuplexMode), userConfig.First(s => s.name.Equals(nameof(UserSettings.DuplexModeForVeryPdf))).value)
                    : DuplexMode.None,
                IsDuplexModeForVeryPdf = userConfig.Any(s => s.name.Equals(nameof(UserSettings.IsDuplexModeForVeryPdf))) &&
                                         bool.Parse(userConfig.First(s => s.name.Equals(nameof(UserSettings.IsDuplexModeForVeryPdf))).value),
                ShowTooltipOnAutoSaveReceivedDocument = !userConfig.Any(s => s.name.Equals(nameof(UserSettings.ShowTooltipOnAutoSaveReceivedDocument))) ||
                                                        bool.Parse(userConfig.First(s => s.name.Equals(nameof(UserSettings.ShowTooltipOnAutoSaveReceivedDocument))).value),
                TooltipOnAutoSaveReceivedDocumentDuration = userConfig.Any(s => s.name.Equals(nameof(UserSettings.TooltipOnAutoSaveReceivedDocumentDuration)))
                    ? Convert.ToInt32(userConfig.First(s => s.name.Equals(nameof(UserSettings.TooltipOnAutoSaveReceivedDocumentDuration))).value)
                    : 3,
                CloudService = CloudService.None, //non existing before KF44
                IsAutoUploadReceivedDocument = false, //non existing before KF44
                ShowTooltipOnAutoUploadReceivedDocument = true, //non existing before KF44
                TooltipOnAutoUploadReceivedDocumentDuration = 3 //non existing before KF44
            };

            // On a pad the flag is forced to true. Elsewhere it comes from a separately named
            // legacy key and defaults to false when that key is absent.
            if (deviceIsAPad)
                migratedSettings.SetDiagnosisPdfPrinterAsDefaultPrinter = true;
            else
                migratedSettings.SetDiagnosisPdfPrinterAsDefaultPrinter =
                    userConfig.Any(s => s.name.Equals("SetGarritecPdfPrinterAsDefaultPrinter")) &&
                    bool.Parse(userConfig.First(s => s.name.Equals("SetGarritecPdfPrinterAsDefaultPrinter")).value);

            // The folder levels are not read from the backup. They are derived from the folder
            // option. For example, OptionDateFIN gives Date, then VehicleId, then Nothing, the
            // same as in the default values.
            switch (migratedSettings.DefaultFolderSystemOption)
            {
                case FolderSystemOptions.OptionFINDate:
                    migratedSettings.PdfOutputPathSubLevelOne = FolderLevelOptions.VehicleId;
                    migratedSettings.PdfOutputPathSubLevelTwo = FolderLevelOptions.Date;
                    migratedSettings.PdfOutputPathSubLevelThree = FolderLevelOptions.Nothing;
                    break;
                case FolderSystemOptions.OptionFIN:
                    migratedSettings.PdfOutputPathSubLevelOne = FolderLevelOptions.VehicleId;
                    migratedSettings.PdfOutputPathSubLevelTwo = FolderLevelOptions.Nothing;
                    migratedSettings.PdfOutputPathSubLevelThree = FolderLevelOptions.Nothing;
                    break;
                case FolderSystemOptions.OptionDateFIN:
                    migratedSettings.PdfOutputPathSubLevelOne = FolderLevelOptions.Date;
                    migratedSettings.PdfOutputPathSubLevelTwo = FolderLevelOptions.VehicleId;
                    migratedSettings.PdfOutputPathSubLevelThree = FolderLevelOptions.Nothing;
                    break;
                // An unrecognized option value also falls here, so the PDFs go directly into
                // PdfOutputPath with no subfolders.
                case FolderSystemOptions.OptionNoStructure:
                default:
                    migratedSettings.PdfOutputPathSubLevelOne = FolderLevelOptions.Nothing;
                    migratedSettings.PdfOutputPathSubLevelTwo = FolderLevelOptions.Nothing;
                    migratedSettings.PdfOutputPathSubLevelThree = FolderLevelOptions.Nothing;
                    break;
            }

            Logger.Info("Use values from backup file:");
            Logger.Info(migratedSettings);
            // A save failure is only logged inside AddUserSettingsEntry and does not reach the
            // catch below, so no fallback runs for it.
            AddUserSettingsEntry(migratedSettings);
            Logger.Info("...backup user settings imported");
        }
        catch (Exception exception)
        {
            // Catches load, XML and parse failures. The fallback writes the full default row, so
            // the table still gets one row unless that save fails too.
            Logger.Error("Could not import values from user.config!");
            Logger.Error(exception.Message);
            //Fallback
            SetUserSettingsDefaultValues(deviceIsAPad);
        }
    }

    /// <summary>
    /// SetDiagnosisPdfPrinterAsDefaultPrinter is the only value that depends on the input. The
    /// folder levels Date, VehicleId and Nothing match the OptionDateFIN mapping in the import
    /// switch, so both paths give the same layout for the default option.
    /// </summary>
    private void SetUserSettingsDefaultValues(bool deviceIsAPad)
    {
        var defaultUserSettings = new UserSettings
        {
            DefaultPaperPrinter = string.Empty,
            DefaultFolderSystemOption = FolderSystemOptions.OptionDateFIN,
            PdfOutputPathSubLevelOne = FolderLevelOptions.Date,
            PdfOutputPathSubLevelTwo = FolderLevelOptions.VehicleId,
            PdfOutputPathSubLevelThree = FolderLevelOptions.Nothing,
            ReducePdfFileList = true,
            SetDiagnosisPdfPrinterAsDefaultPrinter = deviceIsAPad,
            IsAutoPaperPrintReceivedDocument = false,
            IsAutoSaveReceivedDocument = true,
            PdfOutputPath = Settings.Default.FallbackPDFOutputPath,
            DuplexModeForVeryPdf = DuplexMode.None,
            IsDuplexModeForVeryPdf = false,
            ShowTooltipOnAutoSaveReceivedDocument = true,
            TooltipOnAutoSaveReceivedDocumentDuration = 3,
            CloudService = CloudService.None,
            IsAutoUploadReceivedDocument = false,
            ShowTooltipOnAutoUploadReceivedDocument = true,
            TooltipOnAutoUploadReceivedDocumentDuration = 3
        };

        Logger.Info("Use default values:");
        Logger.Info(defaultUserSettings);
        AddUserSettingsEntry(defaultUserSettings);
        Logger.Info("...default user settings imported");
    }

    /// <summary>
    /// Always overwrites the two flags on the first row. A null or whitespace printerName leaves
    /// DefaultPaperPrinter as it was, and a null setAutoPrint leaves the auto-print flag as it was.
    /// Returns true after a successful save and false on any exception, including an empty table
    /// where First throws.
    /// </summary>
    private bool UpdateUserSettingValues(bool setDiagnosisPdfPrinterAsDefault, bool setAutoSave, string printerName = null, bool? setAutoPrint = null)
    {
        try
        {
            using var context = new ApplicationDbContext(Settings.Default.DatabaseLocation);
            var userSettingsList = context.UserSettings.ToList();
            var existingSettings = userSettingsList.First();
            existingSettings.SetDiagnosisPdfPrinterAsDefaultPrinter = setDiagnosisPdfPrinterAsDefault;
            existingSettings.IsAutoSaveReceivedDocument = setAutoSave;
            if (!string.IsNullOrWhiteSpace(printerName)) existingSettings.DefaultPaperPrinter = printerName;
            if (setAutoPrint.HasValue) existingSettings.IsAutoPaperPrintReceivedDocument = setAutoPrint.Value;
            // Polly retries only DbUpdateConcurrencyException and DbUpdateException: up to 3
            // retries after the first attempt, with a 1 second blocking wait before each. Other
            // exceptions, or the fourth failure, go to the catch, so the method returns false.
            Policy
                .Handle<DbUpdateConcurrencyException>()
                .Or<DbUpdateException>()
                .WaitAndRetry(3, _ => TimeSpan.FromSeconds(1))
                .Execute(() => context.SaveChanges());
            // Logs the requested values, not the stored row. A null printerName shows as blank
            // even though the earlier DefaultPaperPrinter was kept.
            Logger.Info($"User Settings updated with the following values: {Environment.NewLine}{Environment.NewLine}" +
                        $"SetDiagnosisPdfPrinterAsDefaultPrinter: {setDiagnosisPdfPrinterAsDefault} {Environment.NewLine}" +
                        $"IsAutoSaveReceivedDocument: {setAutoSave} {Environment.NewLine}" +
                        $"DefaultPaperPrinter: {printerName} {Environment.NewLine}" +
                        $"IsAutoPaperPrintReceivedDocument: {setAutoPrint} {Environment.NewLine}");
            return true;
        }
        catch (Exception exception)
        {
            Logger.Error("Could not update user settings entry in database!");
            Logger.Error(exception.Message);
            return false;
        }
    }
}
