/*
 * Holds the document service host address, set once through the constructor and only readable
 * afterwards.
 */
using PdfCenter.Domain.Network;

namespace PdfCenter.Infrastructure.Network
{
    public class NetworkCheckerSettings : INetworkCheckerSettings
    {
        public NetworkCheckerSettings(string garritecDocumentServiceHost)
        {
            GarritecDocumentServiceHost = garritecDocumentServiceHost;
        }

        public string GarritecDocumentServiceHost { get; }
    }
}
