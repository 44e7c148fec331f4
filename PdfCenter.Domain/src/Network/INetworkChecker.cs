/*
 * Declares one asynchronous reachability test that returns true or false.
 */
using System.Threading.Tasks;

namespace PdfCenter.Domain.Network
{
  public interface INetworkChecker
  {
    Task<bool> PerformServerReachabilityTest();
  }
}
