// Stand-in for System.Printing's LocalPrintServer/PrintQueue (the Windows print spooler): the default printer is the
// name kept in the text file named by PRINT_SPOOLER_DEFAULT_PRINTER_FILE (else ~/.default-printer), shared with winspool.c.
using System.IO;

namespace System.Printing
{
    public class PrintQueue
    {
        internal PrintQueue(string fullName) => FullName = fullName;

        public string FullName { get; }
    }

    public class LocalPrintServer
    {
        public static PrintQueue GetDefaultPrintQueue()
        {
            var file = Environment.GetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE")
                       ?? Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath(), ".default-printer");
            var name = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            return name.Length == 0 ? null : new PrintQueue(name);
        }
    }
}
