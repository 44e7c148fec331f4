namespace PdfCenter.Domain.DiagnosisFile;

using System;
using System.IO;
using System.Linq;
using System.Reflection;

using Common.Logging;

using PdfCenter.Domain.Model.Enum;

public class DiagnosisFilePropertyExtractor : IDiagnosisFilePropertyExtractor
{
    private const string BifProtocolMarker                     = "prot";
    private const string BifEntirePageMarker                   = "scco";
    private const string BifScreenshotMarker                   = "scsh";
    private const string BifInitialQuickTestMarker             = "stpi";
    private const string BifInitialQuickTestWithFaultDataMarker = "stpie";
    private const string BifFinalQuickTestMarker               = "stpo";
    private const string BifFinalQuickTestWithFaultDataMarker  = "stpoe";
    private const string BifPictureMarker                      = "pict";
    private const string BifSessionProtocolMarker              = "trac";
    private const string BifAfterSalesTraceMarker              = "astf";
    private const string BifContextForSupportMarker            = "ctxt";
    private const string BifSourceApplicationMarkerForGarritec    = "xd";
    private const string BifSourceApplicationMarkerForDas       = "das";

    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    ///     Determines the DiagnosisFile type via the name that was sent by the client.
    /// </summary>
    /// <param name="fileName">The name of the file.</param>
    /// <returns>The determined DiagnosisFileType.</returns>
    public DiagnosisFileType GetDiagnosisFileTypeFromFileName(string fileName)
    {
        if (this.IsBifProtocol(fileName))
        {
            return DiagnosisFileType.Protocol;
        }

        if (this.IsBifEntirePage(fileName))
        {
            return DiagnosisFileType.EntirePage;
        }

        if (this.IsBifScreenshot(fileName))
        {
            return DiagnosisFileType.Screenshot;
        }

        if (this.IsBifInitialQuickTestWithFaultData(fileName))
        {
            return DiagnosisFileType.InitialQuickTestWithFaultData;
        }

        if (this.IsBifInitialQuickTest(fileName))
        {
            return DiagnosisFileType.InitialQuickTest;
        }

        if (this.IsBifFinalQuickTestWithFaultData(fileName))
        {
            return DiagnosisFileType.FinalQuickTestWithFaultData;
        }

        if (this.IsBifFinalQuickTest(fileName))
        {
            return DiagnosisFileType.FinalQuickTest;
        }

        if (this.IsBifPicture(fileName))
        {
            return DiagnosisFileType.Picture;
        }

        if (this.IsBifSessionProtocol(fileName))
        {
            return DiagnosisFileType.SessionProtocol;
        }

        if (this.IsBifAfterSalesTrace(fileName))
        {
            return DiagnosisFileType.AfterSalesTrace;
        }

        if (this.IsBifContextForSupport(fileName))
        {
            return DiagnosisFileType.ContextForSupport;
        }

        Logger.Error($"Could not detect a diagnosis file type in given file name {fileName}! Will return DiagnosisFileTypeEnum.Unknown.");
        return DiagnosisFileType.Unknown;
    }

    public DateTime GetPrintDateFromPath(string path)
    {
        try
        {
            FileInfo info = new FileInfo(path);
            // A missing file has no creation time (FileInfo gives 1601), so it takes the fallback.
            if (!info.Exists)
                throw new FileNotFoundException(null, path);
            return info.CreationTime;
        }
        catch (Exception ex)
        {
            Logger.Error($"Could not get creation time from file at {path}!");
            Logger.Error(ex.Message);
            Logger.Info("Will return current DateTime.");

            return DateTime.Now;
        }
    }

    /// <summary>
    ///     Determines the application that created the BIF file sent from the Client using the first letters of the filename.
    /// </summary>
    /// <param name="fileName">The name of the file.</param>
    /// <returns>The source of the file from Enum.</returns>
    public DiagnosisFileSourceApplication GetSourceApplicationFromFileName(string fileName)
    {
        if (this.IsGarritecFile(fileName))
        {
            return DiagnosisFileSourceApplication.GARRITEC;
        }

        if (this.IsDasFile(fileName))
        {
            return DiagnosisFileSourceApplication.DAS;
        }

        Logger.Error($"Could not detect the application that created the file! Given name: '{fileName}'. Will return DiagnosisFileSourceApplicationEnum.Unknown (0).");
        return DiagnosisFileSourceApplication.Unknown;
    }

    /// <summary>
    ///     Determines the user input from the seventh underscore separated part of the filename.
    /// </summary>
    /// <param name="filename">The name of the file.</param>
    /// <returns>The user input, or an empty string if none was found.</returns>
    public string GetUserInputFromFileName(string filename)
    {
        string userInput      = string.Empty;
        string fileNameSuffix = Path.GetFileNameWithoutExtension(filename);

        try
        {
            if (fileNameSuffix?.Count(c => c == '_') >= 6)
            {
                string[] parts = fileNameSuffix.Split('_');

                if (!string.IsNullOrEmpty(parts[6].Trim()))
                {
                    userInput = parts[6].Trim();
                }
            }
        }
        catch (Exception e)
        {
            Logger.Error($"Could not get user input from file name {fileNameSuffix}{Environment.NewLine}{e.Message}");
        }

        return userInput;
    }

    /// <summary>
    ///     Determines the vehicleId from the BIF file sent from the Client using the parsing LLL_RR_MM_NN_IDE_DATETIME.bif.
    /// </summary>
    /// <param name="filename">Filename to determine.</param>
    /// <returns>The determined string.</returns>
    public string GetVehicleIdFromFileName(string filename)
    {
        string vehicleId = string.Empty;

        try
        {
            if (filename.Count(c => c == '_') >= 6)
            {
                string[] parts = filename.Split('_');

                string testString = parts[5].Trim();
                if (FinOrVinValidityCheck(testString))
                {
                    vehicleId = parts[5].Trim();
                }
            }
        }
        catch (Exception e)
        {
            Logger.Error($"Could not get FIN or VIN from file name {filename}{Environment.NewLine}{e.Message}");
        }

        return vehicleId;
    }

    private bool FinOrVinValidityCheck(string testString)
    {
        int number;

        if (testString.Length != 17)
        {
            Logger.Debug("Given FIN or VIN has not the appropriate length.");
            return false;
        }
        else if (!int.TryParse(testString.Substring(11, 6), out number))
        {
            Logger.Debug("Given FIN or VIN has not the expected type at last six positions.");
            return false;
        }
        else
        {
            return true;
        }
    }

    private bool IsBifProtocol(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifProtocolMarker);
    }

    private bool IsBifEntirePage(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifEntirePageMarker);
    }

    private bool IsBifScreenshot(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifScreenshotMarker);
    }

    private bool IsBifInitialQuickTest(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifInitialQuickTestMarker);
    }

    private bool IsBifInitialQuickTestWithFaultData(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifInitialQuickTestWithFaultDataMarker);
    }

    private bool IsBifFinalQuickTest(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifFinalQuickTestMarker);
    }

    private bool IsBifFinalQuickTestWithFaultData(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifFinalQuickTestWithFaultDataMarker);
    }

    private bool IsBifPicture(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifPictureMarker);
    }

    private bool IsBifSessionProtocol(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifSessionProtocolMarker);
    }

    private bool IsBifAfterSalesTrace(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifAfterSalesTraceMarker);
    }

    private bool IsBifContextForSupport(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(BifContextForSupportMarker);
    }

    private bool IsGarritecFile(string fileName)
    {
        return fileName.ToLowerInvariant().StartsWith(BifSourceApplicationMarkerForGarritec);
    }

    private bool IsDasFile(string fileName)
    {
        return fileName.ToLowerInvariant().StartsWith(BifSourceApplicationMarkerForDas);
    }
}
