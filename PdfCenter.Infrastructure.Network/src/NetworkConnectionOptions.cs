/*
 * Holds an IPv6 flag plus a retry count and retry delay.
 */
namespace PdfCenter.Infrastructure.Network
{
    public class NetworkConnectionOptions
    {
        public bool IsIpv6 { get; set; }
        public int RetriesCount { get; set; }
        public int RetryDelay { get; set; }
    }
}
