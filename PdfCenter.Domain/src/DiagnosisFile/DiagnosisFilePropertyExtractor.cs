/*
 * Derives metadata for an incoming diagnosis file from its name or path: the file type from marker
 * substrings, the creating application from a name prefix, and the user input and vehicle id from
 * fixed underscore-separated positions. It also reads a print date from the file's creation time.
 * The public methods are independent and share nothing but the static logger. Unrecognised or
 * malformed input is logged and mapped to Unknown, an empty string or the current time instead of
 * throwing, although the type and application lookups need a non-null name.
 */
namespace PdfCenter.Domain.DiagnosisFile;

using System;
using System.IO;
using System.Linq;
using System.Reflection;

using Common.Logging;

using PdfCenter.Domain.Model.Enum;

public class DiagnosisFilePropertyExtractor : IDiagnosisFilePropertyExtractor
{
    /// <summary>
    /// Markers are lowercase because each check lowercases the name before matching; stpie and
    /// stpoe contain stpi and stpo, which constrains the check order below.
    /// </summary>
    private const string ProtocolMarker                     = "prot";
    private const string EntirePageMarker                   = "scco";
    private const string ScreenshotMarker                   = "scsh";
    private const string InitialQuickTestMarker             = "stpi";
    private const string InitialQuickTestWithFaultDataMarker = "stpie";
    private const string FinalQuickTestMarker               = "stpo";
    private const string FinalQuickTestWithFaultDataMarker  = "stpoe";
    private const string PictureMarker                      = "pict";
    private const string SessionProtocolMarker              = "trac";
    private const string AfterSalesTraceMarker              = "astf";
    private const string ContextForSupportMarker            = "ctxt";
    private const string SourceApplicationMarkerForGarritec    = "xd";
    private const string SourceApplicationMarkerForDas       = "das";

    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    ///     Determines the DiagnosisFile type via the name that was sent by the client.
    /// </summary>
    /// <param name="fileName">The name of the file.</param>
    /// <returns>The determined DiagnosisFileType.</returns>
    public DiagnosisFileType GetDiagnosisFileTypeFromFileName(string fileName)
    {
        // Checks run in this order and the first marker found anywhere in the lowercased name
        // wins, so a name containing both prot and pict is a Protocol.
        if (this.IsProtocol(fileName))
        {
            return DiagnosisFileType.Protocol;
        }

        if (this.IsEntirePage(fileName))
        {
            return DiagnosisFileType.EntirePage;
        }

        if (this.IsScreenshot(fileName))
        {
            return DiagnosisFileType.Screenshot;
        }

        // The fault-data variant must be tested before the plain one: a name containing stpie also
        // contains stpi, so reversing the two would classify every stpie file as InitialQuickTest.
        if (this.IsInitialQuickTestWithFaultData(fileName))
        {
            return DiagnosisFileType.InitialQuickTestWithFaultData;
        }

        if (this.IsInitialQuickTest(fileName))
        {
            return DiagnosisFileType.InitialQuickTest;
        }

        // Same ordering rule as above, for stpoe versus stpo.
        if (this.IsFinalQuickTestWithFaultData(fileName))
        {
            return DiagnosisFileType.FinalQuickTestWithFaultData;
        }

        if (this.IsFinalQuickTest(fileName))
        {
            return DiagnosisFileType.FinalQuickTest;
        }

        if (this.IsPicture(fileName))
        {
            return DiagnosisFileType.Picture;
        }

        if (this.IsSessionProtocol(fileName))
        {
            return DiagnosisFileType.SessionProtocol;
        }

        if (this.IsAfterSalesTrace(fileName))
        {
            return DiagnosisFileType.AfterSalesTrace;
        }

        if (this.IsContextForSupport(fileName))
        {
            return DiagnosisFileType.ContextForSupport;
        }

        Logger.Error($"Could not detect a diagnosis file type in given file name {fileName}! Will return DiagnosisFileTypeEnum.Unknown.");
        return DiagnosisFileType.Unknown;
    }

    /// <summary>
    /// Returns the file's local creation time; any failure, from a missing file to an invalid path,
    /// is logged and replaced by DateTime.Now, so callers always get a date but cannot tell it was
    /// a fallback.
    /// </summary>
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
        // Only the start of the whole argument is compared, case-insensitively, so if a full path
        // is passed the prefix tested is that of the path, not of the file name.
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
        // Path.GetFileNameWithoutExtension drops directory and extension and returns null for a
        // null argument, which the null-conditional count turns into no match, so a null name
        // yields an empty string.
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filename);

        try
        {
            // Six underscores give at least seven parts, so index 6 exists; e.g. 'a_b_c_d_e_f_
            // note _x.bif' becomes 'a_b_c_d_e_f_ note _x', parts[6] is ' note ' and the result is
            // 'note', with anything after a seventh underscore dropped.
            if (fileNameWithoutExtension?.Count(c => c == '_') >= 6)
            {
                string[] parts = fileNameWithoutExtension.Split('_');

                // A whitespace-only segment leaves the result empty.
                if (!string.IsNullOrEmpty(parts[6].Trim()))
                {
                    userInput = parts[6].Trim();
                }
            }
        }
        catch (Exception e)
        {
            Logger.Error($"Could not get user input from file name {fileNameWithoutExtension}{Environment.NewLine}{e.Message}");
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
            // Unlike user input, underscores are counted in the raw argument, extension and any
            // directory included, so underscores in a directory name shift which segment is index
            // 5; a null argument throws inside the try and yields an empty string.
            if (filename.Count(c => c == '_') >= 6)
            {
                string[] parts = filename.Split('_');

                // The sixth segment is kept only if it passes FinOrVinValidityCheck; otherwise the
                // result stays empty.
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

    /// <summary>
    /// Accepts exactly 17 characters whose last six, from index 11, parse as an int; e.g. any
    /// 17-character string ending in 123456 passes, while one ending in 12345A fails.
    /// </summary>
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

    /// <summary>
    /// Each type helper lowercases the name with the invariant culture and looks for its marker
    /// anywhere in it.
    /// </summary>
    private bool IsProtocol(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(ProtocolMarker);
    }

    private bool IsEntirePage(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(EntirePageMarker);
    }

    private bool IsScreenshot(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(ScreenshotMarker);
    }

    private bool IsInitialQuickTest(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(InitialQuickTestMarker);
    }

    private bool IsInitialQuickTestWithFaultData(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(InitialQuickTestWithFaultDataMarker);
    }

    private bool IsFinalQuickTest(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(FinalQuickTestMarker);
    }

    private bool IsFinalQuickTestWithFaultData(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(FinalQuickTestWithFaultDataMarker);
    }

    private bool IsPicture(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(PictureMarker);
    }

    private bool IsSessionProtocol(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(SessionProtocolMarker);
    }

    private bool IsAfterSalesTrace(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(AfterSalesTraceMarker);
    }

    private bool IsContextForSupport(string fileName)
    {
        return fileName.ToLowerInvariant().Contains(ContextForSupportMarker);
    }

    /// <summary>
    /// The source application helpers test a prefix rather than a substring.
    /// </summary>
    private bool IsGarritecFile(string fileName)
    {
        return fileName.ToLowerInvariant().StartsWith(SourceApplicationMarkerForGarritec);
    }

    private bool IsDasFile(string fileName)
    {
        return fileName.ToLowerInvariant().StartsWith(SourceApplicationMarkerForDas);
    }
}
