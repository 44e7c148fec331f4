/*
 * Immutable holder for the path of the shutdown visualizer executable, which ApplicationShutdown
 * reads when it launches its error dialog.
 */
namespace PdfCenter.ApplicationServices
{
    public class ApplicationShutdownSettings : IApplicationShutdownSettings
    {
        public ApplicationShutdownSettings(string shutdownVisualizerAppPath)
        {
            ShutdownVisualizerAppPath = shutdownVisualizerAppPath;
        }

        public string ShutdownVisualizerAppPath { get; }
    }
}
