using System;

namespace PdfCenter.UI.Helper.NetShares
{
    /// <summary>
    /// Connects to the network share of the PDF output path in the background.
    /// </summary>
    public interface INetShareConnectionHandler
    {
        bool ConnectionSuccessful { get; }

        event Action NetShareConnectionCheckFinished;

        void StartBackgroundCheck();
    }
}
