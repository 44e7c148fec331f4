namespace PdfCenter.Domain;

using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public class ProcessInformation
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProcessInformation" /> class.
    ///     Creates a information object for precessing a external application.
    /// </summary>
    /// <param name="fileName">Path to an external application or name of it.</param>
    /// <param name="arguments">Argument for the external application.</param>
    /// <param name="workingDirectory">Start directory for the external application.</param>
    /// <param name="timeout">Amount how long the WaitForExit is set.</param>
    public ProcessInformation(string fileName, string arguments, string workingDirectory, int timeout)
    {
        this.FileName         = fileName;
        this.Arguments        = arguments;
        this.WorkingDirectory = workingDirectory;
        this.Timeout          = timeout;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ProcessInformation" /> class.
    ///     Creates a information object for precessing a external application.
    /// </summary>
    /// <param name="fileName">Path to an external application or name of it.</param>
    /// <param name="arguments">Argument for the external application.</param>
    /// <param name="workingDirectory">Start directory for the external application.</param>
    public ProcessInformation(string fileName, string arguments, string workingDirectory)
        : this(fileName, arguments, workingDirectory, 0)
    {
        this.FileName         = fileName;
        this.Arguments        = arguments;
        this.WorkingDirectory = workingDirectory;
    }

    /// <summary>
    ///     Gets or set arguments to pass to the external program.
    /// </summary>
    public string Arguments { get; set; }

    /// <summary>
    ///     Gets or set filename of the external program.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    ///     Gets or set timeout to wait for the end of the external program.
    /// </summary>
    public int Timeout { get; set; }

    /// <summary>
    ///     Gets or set working directory of the external process.
    /// </summary>
    public string WorkingDirectory { get; set; }
}
