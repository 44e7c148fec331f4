/*
 * Exposes an online flag plus a Proxy lookup and an IWebProxy lookup for each URL.
 */
using System.Net;
using Evlelix.DiagnosisPlatform.Proxy;

namespace PdfCenter.Domain.Network;

public interface INetworkApiWrapper
{
  bool IsSystemOnline { get; }

  Proxy GetProxy(string url);

  IWebProxy GetWebProxy(string url);
}
