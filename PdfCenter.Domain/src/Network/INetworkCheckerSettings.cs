/*
 * Exposes one read-only host name string for the network checker.
 */
namespace PdfCenter.Domain.Network
{
  public interface INetworkCheckerSettings
  {
    string GarritecDocumentServiceHost { get; }
  }
}
