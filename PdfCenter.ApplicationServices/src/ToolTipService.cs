/*
 * Shows and hides balloon notifications by starting an external tooltip program. To show a message
 * it writes an XML message file into a configured folder and passes that file's path as the only
 * argument; to hide one it passes -hide=<id>. The Show methods build the XML with the title and
 * message in CDATA, save it through SaveMessageFile, and start the program only when saving
 * produced a path. ShowBalloonTipWithSupportButton embeds the contact-support start command as an
 * action button. When the support program is missing, it falls back to a plain message with a
 * close button. Errors while saving and starting are logged and swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.Domain;

namespace PdfCenter.ApplicationServices
{
    public class ToolTipService : IToolTipService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IToolTipServiceSettings _settings;

        public ToolTipService(IToolTipServiceSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Passes only the id, so StartI3T builds -hide=&lt;id&gt;; a blank id starts the program
        /// with no argument at all.
        /// </summary>
        public void HideBalloonTip(string hideId)
        {
            StartI3T(null, hideId);
        }

        // Shows normal message with close button
        public void ShowBalloonTip(string title, string message, string timeout, string type, string hideId)
        {
            // A blank timeout selects the template without a timeout parameter; otherwise timeout
            // is inserted exactly as given.
            var messageFile = string.IsNullOrWhiteSpace(timeout) ?
                CreateMessageFile(title, message, type, hideId) : 
                CreateMessageFile(title, message, timeout, type, hideId);
            var messageFilePath = SaveMessageFile(messageFile);

            if (!string.IsNullOrWhiteSpace(messageFilePath))
            {
                StartI3T(messageFilePath, null);
            }
        }

        /// <summary>
        /// Shows an already written message file; a blank path does nothing.
        /// </summary>
        public void ShowBalloonTip(string messageFilePath)
        {
            if (!string.IsNullOrWhiteSpace(messageFilePath))
            {
                StartI3T(messageFilePath, string.Empty);
            }
        }

        // Shows message with an action button
        public void ShowBalloonTipWithActionButton(string title, string message, string type, string hideId, bool closeButtonVisible, string actionButtonLabel, string actionButtonCommand)
        {
            var messageFile = CreateMessageFileWithActionButton(title, message, type, hideId, closeButtonVisible, actionButtonLabel, actionButtonCommand);
            var messageFilePath = SaveMessageFile(messageFile);

            if (!string.IsNullOrWhiteSpace(messageFilePath))
            {
                StartI3T(messageFilePath, string.Empty);
            }
        }

        /// <summary>
        /// The close button is hidden when the support action is offered and shown in the fallback
        /// message.
        /// </summary>
        public void ShowBalloonTipWithSupportButton(string title, string message, string type, string hideId,
            string actionButtonLabel, IContactSupportService contactSupportService)
        {
            if (contactSupportService.PreconditionsFulFilled())
            {
                var processStartInfo = contactSupportService.AssembleProcessStartInfo();
                // Backslashes in the executable path are doubled, and the path is then quoted and
                // followed by the arguments, so C:\Tools\cs.exe becomes "C:\\Tools\\cs.exe"
                // --cid=7.
                var sanitizedExe = processStartInfo.FileName.Replace(@"\", @"\\");
                var actionButtonCommand = "\"" + sanitizedExe + "\" " + processStartInfo.Arguments;

                ShowBalloonTipWithActionButton(title, message, type, hideId, false,
                    actionButtonLabel,
                    actionButtonCommand);
            }
            else
            {
                // Passing null as timeout picks the template without a timeout.
                ShowBalloonTip(title, message, null, type, hideId);
            }
        }
        
        private string CreateMessageFile(string title, string message, string timeout, string type, string hideId)
        {
            // Placeholders are {0} timeout, {1} type, {2} title, {3} message and {4} id; a newline
            // is appended to the message inside its CDATA section.
            return String.Format(@"<?xml version=""1.0"" encoding=""UTF-8""?>" +
                                 @"<tooltip config=""1.0"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">" +
                                 @"<parameter>" +
                                 @"<param name=""id"">{4}</param>" +
                                 @"<param name=""closeButton"">true</param>" +
                                 @"<param name=""timeout"">{0}</param>" +
                                 @"<param name=""type"">{1}</param>" +
                                 @"<param name=""fallback_language"">en</param>" +
                                 @"<param name=""max_width"">450</param>" +
                                 @"<param name=""heading"">PDF Center</param>" +
                                 @"<param name=""archive"">false</param>" +
                                 @"</parameter>" +
                                 @"<message>" +
                                 @"<title lang=""en""><![CDATA[{2}]]></title>" +
                                 @"<text lang=""en""><![CDATA[{3}" + Environment.NewLine + "]]></text>" +
                                 @"</message>" +
                                 @"</tooltip>", timeout, type, title, message, hideId);
        }

        private string CreateMessageFile(string title, string message, string type, string hideId)
        {
            // Same layout without the timeout parameter; here the argument order is type, title,
            // message, hideId.
            return String.Format(@"<?xml version=""1.0"" encoding=""UTF-8""?>" +
                                 @"<tooltip config=""1.0"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">" +
                                 @"<parameter>" +
                                 @"<param name=""id"">{3}</param>" +
                                 @"<param name=""closeButton"">true</param>" +
                                 @"<param name=""type"">{0}</param>" +
                                 @"<param name=""fallback_language"">en</param>" +
                                 @"<param name=""max_width"">450</param>" +
                                 @"<param name=""heading"">PDF Center</param>" +
                                 @"<param name=""archive"">false</param>" +
                                 @"</parameter>" +
                                 @"<message>" +
                                 @"<title lang=""en""><![CDATA[{1}]]></title>" +
                                 @"<text lang=""en""><![CDATA[{2}" + Environment.NewLine + "]]></text>" +
                                 @"</message>" +
                                 @"</tooltip>", type, title, message, hideId);
        }

        private string CreateMessageFileWithActionButton(string title, string message, string type, string hideId, bool closeButtonVisible, string actionButtonLabel, string actionButtonCommand)
        {
            // closeButtonVisible is formatted with bool.ToString, so it appears as True or False
            // with a capital letter, unlike the lowercase true in the other templates. A single
            // action with order 1 carries the label and command.
            return String.Format(@"<?xml version=""1.0"" encoding=""UTF-8""?>" +
                                 @"<tooltip config=""1.0"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">" +
                                 @"<parameter>" +
                                 @"<param name=""id"">{3}</param>" +
                                 @"<param name=""closeButton"">{4}</param>" +
                                 @"<param name=""type"">{0}</param>" +
                                 @"<param name=""fallback_language"">en</param>" +
                                 @"<param name=""max_width"">450</param>" +
                                 @"<param name=""heading"">PDF Center</param>" +
                                 @"<param name=""archive"">false</param>" +
                                 @"</parameter>" +
                                 @"<actions>" +
                                 @"<action order=""1"">" +
                                 @"<label lang=""en""><![CDATA[{5}]]></label>" +
                                 @"<execute><![CDATA[{6}]]></execute>" +
                                 @"</action>" +
                                 @"</actions>" +
                                 @"<message>" +
                                 @"<title lang=""en""><![CDATA[{1}]]></title>" +
                                 @"<text lang=""en""><![CDATA[{2}" + Environment.NewLine + "]]></text>" +
                                 @"</message>" +
                                 @"</tooltip>", type, title, message, hideId, closeButtonVisible, actionButtonLabel, actionButtonCommand);
        }

        /// <summary>
        /// The file name uses hour, minute, second and millisecond. An empty return means the write
        /// failed, and callers then skip the display.
        /// </summary>
        private string SaveMessageFile(string messageFile)
        {
            try
            {
                // Numbers are not zero-padded, so 14:05:09.042 gives msg_14_5_9_42.xml;
                // File.WriteAllText replaces any existing file of that name.
                var now = DateTime.Now;
                var path = Path.Combine(_settings.ToolTipToolDocumentPath,
                    string.Format(@"msg_{0}_{1}_{2}_{3}.xml", now.Hour, now.Minute, now.Second, now.Millisecond));
                File.WriteAllText(path, messageFile);
                return path;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// A non-blank messageFile takes precedence over hideId; otherwise a non-blank hideId is
        /// trimmed and becomes -hide=&lt;id&gt;.
        /// </summary>
        private void StartI3T(string messageFile, string hideId)
        {
            try
            {
                var i3T = _settings.ToolTipToolPath;
                var i3TArg = string.Empty;

                if (!string.IsNullOrWhiteSpace(messageFile))
                {
                    i3TArg = messageFile;
                }
                else if (!string.IsNullOrWhiteSpace(hideId))
                {
                    hideId = hideId.Trim();
                    i3TArg = @"-hide=" + hideId;
                }

                Logger.Debug("Arguments for GARRITEC ToolTip: '" + i3TArg + "'");

                // Starting is skipped with a warning when the program is missing. UseShellExecute
                // false runs the executable directly, and ErrorDialog false suppresses the system
                // error dialog.
                if (File.Exists(i3T))
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = i3T,
                        Arguments = i3TArg,
                        ErrorDialog = false,
                        UseShellExecute = false
                    });
                }
                else
                {
                    Logger.Warn("Could not find " + i3T);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
