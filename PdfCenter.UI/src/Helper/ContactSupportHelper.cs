/*
 * Starts an external support application for one error code, or tells the user that it is not
 * available. The constructor builds a ContactSupportService from application settings and the
 * error code, and ContactSupport asks that service whether its preconditions hold before starting
 * a process from the start info it assembles. An unmet precondition shows an info message box.
 * Four listed exception types from starting the process show the same box after logging. Any other
 * exception type passes out of ContactSupport to the caller.
 */
using System;
using Common.Logging;
using PdfCenter.ApplicationServices;
using PdfCenter.Domain;
using PdfCenter.UI.View.Modal.MessageBox;
using PdfCenter.UI.ViewModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Process = System.Diagnostics.Process;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Helper which provides an easy interface to log into the product support app from the pdf center. 
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "this is exception catch routine. needs to catch everything")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Contact support methods are called from context-menu items. There are no parameters to check.")]
    public class ContactSupportHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IContactSupportService _service;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactSupportHelper"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public ContactSupportHelper(string errorCode)
        {
            // The error code is fixed for the life of the instance, so a different code needs a
            // new helper.
            _service = new ContactSupportService(Properties.Settings.Default.ContactSupportAppPath, Properties.Settings.Default.ContactSupportComponentId, errorCode);
        }

        /// <summary>
        /// Opens the Contact Support app.
        /// </summary>
        public void ContactSupport()
        {
            if (_service.PreconditionsFulFilled())
            {
                try
                {
                    // Disposing the Process object at the end of this block only releases its
                    // handle; the started application keeps running.
                    using var p = new Process { StartInfo = _service.AssembleProcessStartInfo() };
                    p.Start();
                }
                catch (Exception e) when (e is ArgumentException || e is PathTooLongException || e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
                {
                    ShowErrorMessage(e);
                }
            }
            else
            {
                ShowInfoBox();
            }
        }

        /// <summary>
        /// Shows the info box.
        /// </summary>
        private static void ShowInfoBox()
        {
            Logger.Info("Show SimpleMessageBoxView with message (MessageBox_ContactSupportAppNotAvailable) " + Properties.Resources.MessageBox_ContactSupportAppNotAvailable);
            var vm = new SimpleMessageBoxViewModel(Properties.Resources.MessageBox_ContactSupportAppNotAvailable, SimpleMessageBoxType.Info, Properties.Resources.Btn_Ok);
            var dialog = new SimpleMessageBoxView { DataContext = vm };
            // ShowDialog is modal, so ContactSupport returns only after the user closes the box.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the error message.
        /// </summary>
        /// <param name="ex">The exception.</param>
        private void ShowErrorMessage(Exception ex)
        {
            Logger.Error("Could not run 'contact support app'. An exception occurred:", ex);
            // The user sees the same text as for an unmet precondition; the exception detail is
            // only in the log.
            ShowInfoBox();
        }
    }
}
