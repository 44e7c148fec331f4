using System.Runtime.InteropServices;
using Xunit;

namespace PdfCenter.Tests
{
    /// <summary>A fact that needs the SQLite native interop, which exists for linux-x64 only.</summary>
    public sealed class SqliteFactAttribute : FactAttribute
    {
        public SqliteFactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "SQLite.Interop is shipped for linux-x64 only";
        }
    }
}
