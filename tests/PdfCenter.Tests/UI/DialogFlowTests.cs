/*
 * Checks two view-model commands: clearing a protocol view model raises a change notification for
 * its content, and refreshing drives on an export options view model fills its drive list even
 * when the drives were never read before.
 */
using System.Collections.Generic;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.ViewModel;
using Xunit;

namespace PdfCenter.Tests.UI
{
    public class DialogFlowTests
    {
        [Fact]
        public void EmptyingTheProtocolNotifiesTheView()
        {
            var vm = new ProtocolViewModel("copied a.pdf");
            string changed = null;
            // Keeps the name from the last PropertyChanged event raised.
            vm.PropertyChanged += (_, e) => changed = e.PropertyName;

            vm.EmptyProtocolCommand.Execute(null);

            Assert.Equal(string.Empty, vm.ProtocolContent);
            Assert.Equal(nameof(ProtocolViewModel.ProtocolContent), changed);
        }

        [Fact]
        public void RefreshingTheDrivesBeforeTheyWereReadListsThem()
        {
            // Uses the real FolderOperations, so the drives come from the machine running the
            // test.
            var vm = new ExportOptionsViewModel(new FolderOperations(), new List<TransferDocumentViewModel>());

            vm.RefreshDrivesCommand.Execute(null);

            Assert.NotNull(vm.Drives);
            vm.Cleanup();
        }
    }
}
