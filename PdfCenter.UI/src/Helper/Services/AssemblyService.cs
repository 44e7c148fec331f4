using System.Reflection;

namespace PdfCenter.UI.Helper.Services
{
    /// <summary>
    /// Path of the running program, for command lines that start it again.
    /// </summary>
    public static class AssemblyService
    {
        public static string GetAssemblyPath() => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
    }
}
