/*
 * Exposes one read-only setting: the shutdown visualizer app path.
 */
namespace PdfCenter.ApplicationServices
{
    public interface IApplicationShutdownSettings
    {
        string ShutdownVisualizerAppPath { get; }
    }
}
