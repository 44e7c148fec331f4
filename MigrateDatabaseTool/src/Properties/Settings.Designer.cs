namespace MigrateDatabaseTool.Properties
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
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Bradeto-Dorberio\UserData\config\GarritecPdfPrinter\user.config")]
        public string PrintSettingsBackupFilePath
        {
            get
            {
                return ((string)(this["PrintSettingsBackupFilePath"]));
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
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int TimeoutDirectoryExistsCheck
        {
            get
            {
                return ((int)(this["TimeoutDirectoryExistsCheck"]));
            }
        }
    }
}
