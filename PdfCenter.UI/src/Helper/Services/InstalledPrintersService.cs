/*
 * Tracks installed printers by reading a printer list file. On every tick of the shared central
 * timer it rereads that file, shows a balloon tip for each newly listed printer, and checks
 * whether the user's default paper printer is still present. Whenever a default printer is set and
 * a list is known, that check raises either the valid or the invalid event. A persisted flag makes
 * the missing-printer warning appear once until the printer returns. After each refresh an
 * InstalledPrinterListUpdateMessage is sent through the MVVM Light messenger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common.Logging;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.Domain;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.ApplicationFlags;
using PdfCenter.ApplicationServices;
using PdfCenter.UI.Messages;
using PdfCenter.UI.Properties;

namespace PdfCenter.UI.Helper.Services
{
    public class InstalledPrintersService : IInstalledPrintersService
    {
        private readonly IFileOperationHelper _fileOperations;
        private readonly IApplicationFlagService _applicationFlagService;
        /// <summary>
        /// Loaded once in the constructor and kept in memory; only
        /// DefaultPaperPrinterMissingAlreadyShown writes it back through the flag service.
        /// </summary>
        private readonly ApplicationFlags _applicationFlags;
        /// <summary>
        /// Read from the user settings once, when the service is built, and used for every later
        /// check.
        /// </summary>
        private readonly string _selectedPrinter;
        /// <summary>
        /// Starts false, so the first tick that finds the default printer asks once to hide the
        /// missing-printer balloon; it is reset whenever that balloon is shown again.
        /// </summary>
        private bool _defaultPaperPrinterMissingAlreadyClosed;
        private List<string> _installedPrinters;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public InstalledPrintersService(IToolTipService toolTipService, IFileOperationHelper fileOperations, IApplicationFlagService applicationFlagService, UserSettingsSingleton userSettingsSingleton)
        {
            _fileOperations = fileOperations;
            _applicationFlagService = applicationFlagService;
            _applicationFlags = _applicationFlagService.LoadApplicationFlags();
            _selectedPrinter = userSettingsSingleton.CurrentSettings.DefaultPaperPrinter;
            ToolTipService = toolTipService;

            // Each tick of the shared timer from here on rereads the printer list.
            ApplicationSingletons.CentralTimer.Tick += CentralTimer_Tick;
        }

        public event Action PrinterSettingInvalidEvent;
        public event Action PrinterSettingValidEvent;

        public bool DefaultPaperPrinterIsMissing { get; set; }

        public List<string> InstalledPrinters
        {
            get
            {
                // A failed extraction returns null and leaves the field null, so every read
                // retries loading from the file until a load succeeds; such a read may block while
                // the file is locked.
                if (_installedPrinters == null)
                {
                    _installedPrinters = ExtractInstalledPrintersFromFile();
                }
                return _installedPrinters;
            }
            private set
            {
                // Null is ignored, so a failed refresh keeps the last known list.
                if (value != null)
                {
                    _installedPrinters = value;
                }
            }
        }

        public IToolTipService ToolTipService { get; }

        private bool DefaultPaperPrinterMissingAlreadyShown
        {
            get => _applicationFlags.DefaultPaperPrinterMissingAlreadyShown;
            set
            {
                // Flags are saved only on a real change, so setting the same value on every tick
                // does not rewrite them.
                if (value.Equals(_applicationFlags.DefaultPaperPrinterMissingAlreadyShown))
                {
                    return;
                }

                _applicationFlags.DefaultPaperPrinterMissingAlreadyShown = value;
                _applicationFlagService.SaveApplicationFlags(_applicationFlags);
            }
        }

        private void CentralTimer_Tick(object sender, EventArgs e)
        {
            HandleInstalledPrinterUpdateInterval();

            // Sent after every refresh, whether or not the list changed.
            Messenger.Default.Send(new InstalledPrinterListUpdateMessage());
        }

        private List<string> ExtractInstalledPrintersFromFile()
        {
            var installedPrinters = new List<string>();

            // A missing list file gives null rather than an empty list, and the caller then keeps
            // the last known list.
            if (!File.Exists(Settings.Default.PrinterListPath))
            {
                Logger.Error("Could not find " + Settings.Default.PrinterListPath + ". Cannot extract installed printer data.");
                return null;
            }

            StreamReader sr = null;

            FileStream fs = null;

            // The file is copied byte for byte to a sibling ".temp" file and parsed from that
            // copy, which is deleted after reading.
            var tempFilePath = Settings.Default.PrinterListPath + ".temp";

            try
            {
                var isLocked = _fileOperations.IsFileLocked(Settings.Default.PrinterListPath);
                var waited = TimeSpan.Zero;

                // Waits, in one-second steps, while the file is locked, blocking the calling thread
                // for at most one timer interval; a file still locked gives no list, so the last
                // known list stays and a later tick reads the file again.
                while (isLocked && waited < ApplicationSingletons.CentralTimer.Interval)
                {
                    // Example: with a 30-second timer interval and a file that stays locked, the
                    // lock is checked 30 more times before giving up.
                    Thread.Sleep(1000);
                    waited += TimeSpan.FromSeconds(1);
                    isLocked = _fileOperations.IsFileLocked(Settings.Default.PrinterListPath);
                }

                if (isLocked)
                {
                    return null;
                }

                fs = new FileStream(Settings.Default.PrinterListPath, FileMode.Open, FileAccess.Read);

                // copy temporary to put file access as short as possible
                try
                {
                    // The whole file is read into memory, using the length taken when it was
                    // opened.
                    var fileLength = (int)fs.Length;
                    var buffer = new byte[fileLength];
                    int count;
                    var sum = 0;

                    // read contents of the file into the array
                    while ((count = fs.Read(buffer, sum, fileLength - sum)) > 0)
                    {
                        // Read may return fewer bytes than requested, so reading continues at
                        // offset sum until it returns 0; sum then holds the number of bytes
                        // copied.
                        sum += count;
                    }

                    using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                    {
                        stream.Write(buffer, 0, sum);
                    }
                }
                catch (Exception ex)
                {
                    // Without a complete copy there is no list to read.
                    Logger.Error(ex.ToString());
                    return null;
                }
                finally
                {
                    fs.Close();
                }

                try
                {
                    sr = new StreamReader(tempFilePath);

                    string printer;
                    while ((printer = sr.ReadLine()) != null)
                    {
                        // Blank lines are skipped, as are names starting with either configured
                        // PDF printer name, so those printers never enter the list or trigger a
                        // new-printer balloon.
                        if (string.IsNullOrEmpty(printer))
                        {
                            continue;
                        }

                        if (printer.StartsWith(Settings.Default.DASNovaPDFPrinterName))
                        {
                            continue;
                        }

                        if (printer.StartsWith(Settings.Default.NovaPDFPrinterName))
                        {
                            continue;
                        }

                        installedPrinters.Add(printer);
                    }
                    sr.Close();
                    // The copy is deleted here after a successful read; the finally blocks close
                    // the reader and delete the copy again, logging any error.
                    File.Delete(tempFilePath);
                }
                catch (Exception ex)
                {
                    // A failed read gives no list, not the part read so far.
                    Logger.Error(ex.ToString());
                    installedPrinters = null;
                }
                finally
                {
                    if (sr != null)
                    {
                        try
                        {
                            sr.Close();
                            File.Delete(tempFilePath);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.ToString());
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                Logger.Error(ex.ToString());
                // An IOException in this outer block sets the result to null; other errors here
                // return the list read so far.
                installedPrinters = null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    try
                    {
                        sr.Close();
                        File.Delete(tempFilePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.ToString());
                    }
                }
            }
            return installedPrinters;
        }

        private void HandleInstalledPrinterUpdateInterval()
        {
            // Reading InstalledPrinters first ensures an earlier list is loaded, which may itself
            // read the file.
            var backedUpLastKnownInstalledPrinters = InstalledPrinters;

            try
            {
                var newPrinterList = ExtractInstalledPrintersFromFile();

                if (newPrinterList != null)
                {
                    backedUpLastKnownInstalledPrinters = newPrinterList;
                }

                // The order matters: the new-printer check compares against InstalledPrinters
                // while it still holds the old list, and the field is replaced only afterwards.
                HandleNewAvailablePrinters(backedUpLastKnownInstalledPrinters);
                PerformDefaultPaperPrinterCheck(backedUpLastKnownInstalledPrinters);

                InstalledPrinters = backedUpLastKnownInstalledPrinters;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                InstalledPrinters = backedUpLastKnownInstalledPrinters;
            }
        }

        private void HandleNewAvailablePrinters(IEnumerable<string> newPrinterList)
        {
            try
            {
                if (InstalledPrinters == null || newPrinterList == null)
                {
                    return;
                }

                // Example: an old list of A and B and a new list of A, B and C show one balloon,
                // for C; printers that disappeared show nothing, and duplicate names are shown
                // once.
                var newPrinters = newPrinterList.Except(InstalledPrinters).ToList();
                foreach (var newPrinter in newPrinters)
                {
                    ToolTipService.ShowBalloonTip(Resources.Label_NewPrinterRecognized, newPrinter, "3", "message", "PDF-200000I");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void PerformDefaultPaperPrinterCheck(IEnumerable<string> newPrinterList)
        {
            // Without a chosen default printer, no check is made and neither event is raised.
            if (string.IsNullOrEmpty(_selectedPrinter))
            {
                return;
            }

            // When both the fresh read and the last known list are null, the check is skipped as
            // well.
            if (newPrinterList != null)
            {
                var isTargetPrinterAvailable = false;

                foreach (var installedPrinter in newPrinterList)
                {
                    // Names are compared case-insensitively, so "Office" matches "OFFICE".
                    if (installedPrinter.ToLowerInvariant().Equals(_selectedPrinter.ToLowerInvariant()))
                    {
                        isTargetPrinterAvailable = true;
                    }
                }

                if (isTargetPrinterAvailable)
                {
                    if (!_defaultPaperPrinterMissingAlreadyClosed)
                    {
                        ToolTipService.HideBalloonTip("PDF-100000I");
                        _defaultPaperPrinterMissingAlreadyClosed = true;
                    }

                    // Clearing the persisted flag lets the warning appear again the next time the
                    // printer goes missing.
                    DefaultPaperPrinterMissingAlreadyShown = false;
                    DefaultPaperPrinterIsMissing = false;

                    // Raised on every tick while the printer is found, not only when it comes
                    // back.
                    RaisePrinterSettingValidEvent();

                    return;
                }

                // Because the flag is persisted, a warning already shown is not repeated on later
                // ticks or after a restart while the printer stays missing.
                if (!DefaultPaperPrinterMissingAlreadyShown)
                {
                    var defaultPaperPrinterName = PaperPrinterHelper.GetPrinterDisplayName(_selectedPrinter);

                    // The action button runs this application's executable with the
                    // --show=settings argument, and the path is quoted so spaces in it survive.
                    var executablePath = "\"" + AssemblyService.GetAssemblyPath() + "\" --show=settings";

                    ToolTipService.ShowBalloonTipWithActionButton(Resources.Label_DefaultPrinterUnavailable, string.Format(Resources.Label_DefaultPrinterUnavailableFix, defaultPaperPrinterName), "warning", "PDF-100000I", true, Resources.Btn_ExecutePdfCenter, executablePath);

                    _defaultPaperPrinterMissingAlreadyClosed = false;
                }

                DefaultPaperPrinterMissingAlreadyShown = true;
                DefaultPaperPrinterIsMissing = true;

                // Raised on every tick while the printer is missing, even when no balloon is
                // shown.
                RaisePrinterSettingInvalidEvent();
            }
        }

        private void RaisePrinterSettingInvalidEvent()
        {
            PrinterSettingInvalidEvent?.Invoke();
        }

        private void RaisePrinterSettingValidEvent()
        {
            PrinterSettingValidEvent?.Invoke();
        }
    }
}
