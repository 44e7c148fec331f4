/*
 * Provides lazily created, already started DispatcherTimer instances shared across the
 * application. One ticks every minute, and one ticks every five seconds and can be reached through
 * two properties. Each getter creates and starts its timer on first access and returns that same
 * instance afterwards. EnqueueDequeueTimerInstance and ShortIntervalTimerInstance both read and
 * write _shortIntervalTimer, so whichever is read first creates the timer and both then return the
 * same object.
 */
using System;
using System.Windows.Threading;

namespace PdfCenter.ApplicationServices
{
    public static class ApplicationServicesTimers
    {
        #region lazy dispatcher timer

        /// <summary>
        /// Stays null until LazyIntervalTimerInstance is first read.
        /// </summary>
        private static DispatcherTimer _lazyIntervalTimer;

        public static DispatcherTimer LazyIntervalTimerInstance
        {
            get
            {
                if (_lazyIntervalTimer != null)
                {
                    return _lazyIntervalTimer;
                }

                // The parameterless DispatcherTimer binds to the dispatcher of the thread running
                // this getter, so the first caller's thread decides where Tick is raised.
                _lazyIntervalTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
                _lazyIntervalTimer.Start();

                return _lazyIntervalTimer;
            }
        }

        #endregion

        #region short dispatcher timer

        /// <summary>
        /// Backing field for both five-second properties below, which share one timer rather than
        /// owning one each.
        /// </summary>
        private static DispatcherTimer _shortIntervalTimer;
        
        public static DispatcherTimer EnqueueDequeueTimerInstance
        {
            get
            {
                if (_shortIntervalTimer != null)
                {
                    return _shortIntervalTimer;
                }

                // Same creation as in ShortIntervalTimerInstance; once either getter has run, this
                // branch is never taken again.
                _shortIntervalTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
                _shortIntervalTimer.Start();

                return _shortIntervalTimer;
            }
        }

        public static DispatcherTimer ShortIntervalTimerInstance
        {
            get
            {
                if (_shortIntervalTimer != null)
                {
                    return _shortIntervalTimer;
                }

                _shortIntervalTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
                _shortIntervalTimer.Start();

                return _shortIntervalTimer;
            }
        }
        
        #endregion
    }
}
