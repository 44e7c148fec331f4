// Stand-in for the diagnosis device platform's exception types (the families that Platform and Network callers catch).
using System;

namespace Evlelix.DiagnosisPlatform.Exceptions
{
    public class PlatformCoreException : Exception { public PlatformCoreException(string m = null, Exception i = null) : base(m, i) { } }
    public class PlatformLanguageIsoException : PlatformCoreException { public PlatformLanguageIsoException(string m = null, Exception i = null) : base(m, i) { } }
    public class PlatformSimulationException : PlatformCoreException { public PlatformSimulationException(string m = null, Exception i = null) : base(m, i) { } }
    public class PlatformSystemInfoException : PlatformCoreException { public PlatformSystemInfoException(string m = null, Exception i = null) : base(m, i) { } }
    public class DiagnosisConfigurationException : Exception { public DiagnosisConfigurationException(string m = null, Exception i = null) : base(m, i) { } }
    public class DiagnosisRegistryException : Exception { public DiagnosisRegistryException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkCoreException : Exception { public NetworkCoreException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkSettingsException : NetworkCoreException { public NetworkSettingsException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkConnectivityException : NetworkCoreException { public NetworkConnectivityException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkNotSupportedException : NetworkCoreException { public NetworkNotSupportedException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkWlanApiException : NetworkCoreException { public NetworkWlanApiException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkApplicationServerException : NetworkCoreException { public NetworkApplicationServerException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkRegistryException : NetworkCoreException { public NetworkRegistryException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkSetupApiException : NetworkCoreException { public NetworkSetupApiException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkProxyConfigException : NetworkCoreException { public NetworkProxyConfigException(string m = null, Exception i = null) : base(m, i) { } }
    public class NetworkPlatformException : NetworkCoreException { public NetworkPlatformException(string m = null, Exception i = null) : base(m, i) { } }
}
