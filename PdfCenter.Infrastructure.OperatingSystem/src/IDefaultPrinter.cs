/*
 * Queries the system default printer, tells virtual printer names from paper ones, and sets or
 * revokes the own printer as default.
 */
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.OperatingSystem
{
    public interface IDefaultPrinter
    {
        string OwnPrinter { get; }
        string SystemWide { get; }
        bool IsVirtualPrinterAlreadySetAsSystemWideDefault();
        bool IsAPossiblePaperPrinterName(string printerName);
        Task RevokeOwnPrinterAsSystemDefault();
        Task SetOwnPrinterAsSystemDefault();
    }
}
