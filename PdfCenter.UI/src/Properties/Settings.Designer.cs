namespace PdfCenter.UI.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Bradeto-Dorberio\ContactSupport\ContactSupport.exe")]
        public string ContactSupportAppPath
        {
            get
            {
                return ((string)(this["ContactSupportAppPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PdfCenter")]
        public string ContactSupportComponentId
        {
            get
            {
                return ((string)(this["ContactSupportComponentId"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DAS Diagnosis PDF Printer")]
        public string DASNovaPDFPrinterName
        {
            get
            {
                return ((string)(this["DASNovaPDFPrinterName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Diagnosis PDF Printer")]
        public string NovaPDFPrinterName
        {
            get
            {
                return ((string)(this["NovaPDFPrinterName"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\UserData\docs\DAS\Prints")]
        public string DasDiagnosisDocumentsPath
        {
            get
            {
                return ((string)(this["DasDiagnosisDocumentsPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\UserData\docs\XD\Prints")]
        public string ElveLinDocumentsPath
        {
            get
            {
                return ((string)(this["ElveLinDocumentsPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Temp")]
        public string DefaultPathToPdf
        {
            get
            {
                return ((string)(this["DefaultPathToPdf"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\UserData\docs\GarritecPdfPrinter")]
        public string FallbackPDFOutputPath
        {
            get
            {
                return ((string)(this["FallbackPDFOutputPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*.pdf")]
        public string FileNameFilter
        {
            get
            {
                return ((string)(this["FileNameFilter"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_")]
        public string FileNameSeparator
        {
            get
            {
                return ((string)(this["FileNameSeparator"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Incoming</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection FolderListToScan
        {
            get
            {
                return ((global::System.Collections.Specialized.StringCollection)(this["FolderListToScan"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Collections")]
        public string InternalStorageForCollections
        {
            get
            {
                return ((string)(this["InternalStorageForCollections"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Collections\Closed")]
        public string InternalStorageForClosedCollections
        {
            get
            {
                return ((string)(this["InternalStorageForClosedCollections"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\ZeroByteFiles")]
        public string InternalStorageForReceivedZeroByteFiles
        {
            get
            {
                return ((string)(this["InternalStorageForReceivedZeroByteFiles"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsUploadEnabled
        {
            get
            {
                return ((bool)(this["IsUploadEnabled"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>US</string>
  <string>DE</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection UploadEnabledCountryList
        {
            get
            {
                return ((global::System.Collections.Specialized.StringCollection)(this["UploadEnabledCountryList"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsXsfTicketApplicationEnabled
        {
            get
            {
                return ((bool)(this["IsXsfTicketApplicationEnabled"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\NovaPrinterReinstallation\reinstall.trigger")]
        public string NovaPrinterReinstallationServiceTriggerFilePath
        {
            get
            {
                return ((string)(this["NovaPrinterReinstallationServiceTriggerFilePath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\printers.txt")]
        public string PrinterListPath
        {
            get
            {
                return ((string)(this["PrinterListPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int TimeoutDirectoryExistsCheck
        {
            get
            {
                return ((int)(this["TimeoutDirectoryExistsCheck"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\DiagnosisFiles.sqlite")]
        public string DatabaseLocation
        {
            get
            {
                return ((string)(this["DatabaseLocation"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\config\GarritecPdfPrinter\app.flags")]
        public string ApplicationFlagsBackupFilePath
        {
            get
            {
                return ((string)(this["ApplicationFlagsBackupFilePath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>Microsoft Print to PDF</string>
  <string>Microsoft XPS Document Writer</string>
  <string>Send To OneNote</string>
  <string>Nova Printer</string>
</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection OtherVirtualPdfPrinterNames
        {
            get
            {
                return ((global::System.Collections.Specialized.StringCollection)(this["OtherVirtualPdfPrinterNames"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Bradeto-Dorberio\I3T\I3T.exe")]
        public string ToolTipToolPath
        {
            get
            {
                return ((string)(this["ToolTipToolPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\I3T\Documents")]
        public string ToolTipToolDocumentPath
        {
            get
            {
                return ((string)(this["ToolTipToolDocumentPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\NovaPrinterReinstallation\Messages")]
        public string NovaPrinterReinstallationServiceMessagePath
        {
            get
            {
                return ((string)(this["NovaPrinterReinstallationServiceMessagePath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*.msg")]
        public string NovaPrinterReinstallationServiceMessageFileNameFilter
        {
            get
            {
                return ((string)(this["NovaPrinterReinstallationServiceMessageFileNameFilter"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Documents")]
        public string InternalStorageForCopiedFiles
        {
            get
            {
                return ((string)(this["InternalStorageForCopiedFiles"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8765")]
        public string GarritecDocumentServiceHost
        {
            get
            {
                return ((string)(this["GarritecDocumentServiceHost"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("documents")]
        public string GarritecDocumentServiceResource
        {
            get
            {
                return ((string)(this["GarritecDocumentServiceResource"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\config\GarritecPdfPrinter\uploadEnabled.json")]
        public string PublishSettingFileUploadEnabledPath
        {
            get
            {
                return ((string)(this["PublishSettingFileUploadEnabledPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\config\GarritecPdfPrinter\supportSettings.json")]
        public string PublishSettingsForSupportCasesPath
        {
            get
            {
                return ((string)(this["PublishSettingsForSupportCasesPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Bradeto-Dorberio\PdfPrinterBridge\PdfPrinterBridge.exe")]
        public string DiagnosisPdfPrinterBridgePath
        {
            get
            {
                return ((string)(this["DiagnosisPdfPrinterBridgePath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\PrintJobs")]
        public string PaperPrintJobPath
        {
            get
            {
                return ((string)(this["PaperPrintJobPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\XD\OutputInstructions")]
        public string OutputInstructionsInputPath
        {
            get
            {
                return ((string)(this["OutputInstructionsInputPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Bradeto-Dorberio\ShutdownVisualizer\ShutdownVisualizer.exe")]
        public string ShutdownVisualizerAppPath
        {
            get
            {
                return ((string)(this["ShutdownVisualizerAppPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\userdata\data\GarritecPdfPrinter\Notes")]
        public string NotePageDocumentTargetFolder
        {
            get
            {
                return ((string)(this["NotePageDocumentTargetFolder"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Bradeto-Dorberio\wkhtmltopdf\bin")]
        public string NotePageToolsPath
        {
            get
            {
                return ((string)(this["NotePageToolsPath"]));
            }
        }
    }
}
