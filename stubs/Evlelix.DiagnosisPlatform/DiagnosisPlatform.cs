// Stand-in for the vehicle-diagnosis device platform (Platform, Diagnosis, Network, Proxy): reads this machine's
// values from environment variables EVLELIX_PLATFORM_ID (53/54 = pad), EVLELIX_COUNTRY_ISO, EVLELIX_INSTALLATION_DATE
// (unix seconds), EVLELIX_ONLINE (true/false) and EVLELIX_PROXY ([user:password@]host:port); an unreadable value throws.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using Evlelix.DiagnosisPlatform.Exceptions;

namespace Evlelix.DiagnosisPlatform
{
    internal static class Env
    {
        internal static string Get(string name) => Environment.GetEnvironmentVariable(name);
    }

    public class Platform
    {
        public string GetCountryISO()
        {
            var iso = Env.Get("EVLELIX_COUNTRY_ISO") ?? CultureInfo.CurrentCulture.Name;
            try { return CultureInfo.GetCultureInfo(iso).Name; }
            catch (ArgumentException e) { throw new PlatformLanguageIsoException("No diagnosis language '" + iso + "' configured.", e); }
        }

        public int GetPlatform()
        {
            var id = Env.Get("EVLELIX_PLATFORM_ID") ?? "1";
            if (!int.TryParse(id, out var platform)) throw new PlatformSystemInfoException("Platform id '" + id + "' is not a number.");
            return platform;
        }
    }

    public class Diagnosis
    {
        public long GetInstallationDate()
        {
            var value = Env.Get("EVLELIX_INSTALLATION_DATE");
            if (value == null)
                return new DateTimeOffset(File.GetLastWriteTimeUtc(typeof(Diagnosis).Assembly.Location)).ToUnixTimeSeconds();
            if (!long.TryParse(value, out var date)) throw new DiagnosisConfigurationException("Installation date '" + value + "' is not a unix time.");
            return date;
        }
    }

    public class Network
    {
        public bool GetNetworkConnectivityStatusIndicator()
        {
            var value = Env.Get("EVLELIX_ONLINE");
            if (value == null) return NetworkInterface.GetIsNetworkAvailable();
            if (!bool.TryParse(value, out var online)) throw new NetworkConnectivityException("Online state '" + value + "' is unreadable.");
            return online;
        }

        public Proxy.Proxy GetProxy(string url)
        {
            var value = Env.Get("EVLELIX_PROXY");
            if (string.IsNullOrEmpty(value)) return null;
            var at = value.LastIndexOf('@');
            var colon = value.LastIndexOf(':');
            if (colon <= at || !int.TryParse(value.Substring(colon + 1), out var port))
                throw new NetworkProxyConfigException("Proxy setting '" + value + "' is not [user:password@]host:port.");
            var credentials = at < 0 ? new string[0] : value.Substring(0, at).Split(new[] { ':' }, 2);
            return new Proxy.Proxy
            {
                Address = value.Substring(at + 1, colon - at - 1), Port = port,
                UserName = credentials.Length > 0 ? credentials[0] : null, Password = credentials.Length > 1 ? credentials[1] : null
            };
        }
    }
}

namespace Evlelix.DiagnosisPlatform.Proxy
{
    public class Proxy
    {
        public string Address { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }

        public override string ToString() => $"Address={Address}, Port={Port}, UserName={UserName}";
    }
}
