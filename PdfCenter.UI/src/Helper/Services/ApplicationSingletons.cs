using System;
using System.Windows.Threading;

namespace PdfCenter.UI.Helper.Services
{
    /// <summary>
    /// Objects shared by the whole UI. The timer is created on first use, so touch it first on the UI thread.
    /// </summary>
    public static class ApplicationSingletons
    {
        private static DispatcherTimer _centralTimer;

        public static DispatcherTimer CentralTimer
        {
            get
            {
                if (_centralTimer == null)
                {
                    _centralTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
                    _centralTimer.Start();
                }

                return _centralTimer;
            }
        }
    }
}
