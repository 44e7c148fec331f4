// Stand-in for the Diagnosis PDF Printer Bridge: watches the job folder for print_*.job files
// (document=, printer=, duplex=), "prints" by copying the document into the output folder and answers
// with <job>.done holding exit code 0, or <job>.failed with a text for a printer it does not know.
// Env: PDFPRINTERBRIDGE_JOBS (job folder), PDFPRINTERBRIDGE_OUTPUT (output folder),
// PDFPRINTERBRIDGE_PRINTERS (known printer names, ';'-separated).
using System;
using System.IO;
using System.Linq;
using System.Threading;

internal static class Program
{
    private static string Env(string name, string fallback) =>
        string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);

    private static void Main()
    {
        var jobs = Env("PDFPRINTERBRIDGE_JOBS", Path.Combine(Environment.CurrentDirectory, "jobs"));
        var output = Env("PDFPRINTERBRIDGE_OUTPUT", Path.Combine(Environment.CurrentDirectory, "printed"));
        var printers = Env("PDFPRINTERBRIDGE_PRINTERS", "Paper Printer").Split(';');
        Directory.CreateDirectory(jobs);
        Directory.CreateDirectory(output);
        Console.WriteLine($"PdfPrinterBridge: jobs '{jobs}', output '{output}', printers '{string.Join(";", printers)}'");
        while (true)
        {
            foreach (var job in Directory.GetFiles(jobs, "*.job"))
            {
                try { Handle(job, output, printers); }
                catch (IOException e) { Console.WriteLine($"{job}: {e.Message}"); }
            }
            Thread.Sleep(500);
        }
    }

    private static void Handle(string job, string output, string[] printers)
    {
        var lines = File.ReadAllLines(job).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
        lines.TryGetValue("document", out var document);
        lines.TryGetValue("printer", out var printer);
        if (!lines.ContainsKey("duplex")) return; // still being written
        File.WriteAllText(job + ".run", "");
        string resultFile, result;
        if (!printers.Contains(printer))
        {
            (resultFile, result) = (job + ".failed", $"Printer '{printer}' not found.");
        }
        else
        {
            try
            {
                var source = Path.Combine(Path.GetDirectoryName(job), document ?? "");
                File.Copy(source, Path.Combine(output, Path.GetFileName(source)), true);
                (resultFile, result) = (job + ".done", "0");
            }
            catch (Exception e) { (resultFile, result) = (job + ".failed", e.Message); }
        }
        File.WriteAllText(resultFile + ".tmp", result);
        File.Move(resultFile + ".tmp", resultFile);
        File.Delete(job);
        Console.WriteLine($"{Path.GetFileName(job)}: {printer} -> {Path.GetFileName(resultFile)}");
    }
}
