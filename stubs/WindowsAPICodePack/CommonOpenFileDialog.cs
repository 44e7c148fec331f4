// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack, not served):
// the folder picker members this project calls, handing on to WinForms' FolderBrowserDialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public bool Multiselect { get; set; }
        public bool IsFolderPicker { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using var dialog = new FolderBrowserDialog { Description = Title, ShowNewFolderButton = true };
            if (dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
            FileName = dialog.SelectedPath;
            return CommonFileDialogResult.Ok;
        }
    }
}
