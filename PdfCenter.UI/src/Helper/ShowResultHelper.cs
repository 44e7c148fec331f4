/*
 * Shows a modal pop-up with an error or success icon, colour and message, and can close it
 * automatically after a given number of seconds. Both public methods fill one shared view model
 * and fall back to a resource text when the message is empty. They then hand over to a common
 * routine that creates a new view, picks its owner, starts the timer and blocks in ShowDialog. The
 * timer's tick stops the timer and closes whichever view was shown last, so one instance serves one
 * pop-up at a time.
 */
using Common.Logging;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Modal.MessageBox;
using PdfCenter.UI.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Helper for Message Boxes
    /// </summary>
    public class ShowResultHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// One view model is reused for every pop-up; each call overwrites its icon, colour and
        /// message.
        /// </summary>
        private readonly CustomMessageBoxViewModel _viewModel;
        /// <summary>
        /// Replaced on every call; the timer tick closes only the most recent view.
        /// </summary>
        private CustomMessageBoxView _view;

        /// <summary>
        /// Timer is set over default constructor
        /// </summary>
        private readonly DispatcherTimer _timer;

        /// <summary>
        /// Default constructor
        /// set timer
        /// </summary>
        public ShowResultHelper()
        {
            // DispatcherTimer ticks on the dispatcher of the thread that creates it, so the helper
            // must be built on the UI thread for the tick to reach the view.
            _timer = new DispatcherTimer();
            this._timer.Tick += this.timer_Tick;

            _viewModel = new CustomMessageBoxViewModel();
        }

        /// <summary>
        /// Error message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="owner"></param>
        /// <param name="activateTimer">Default is true</param>
        /// <param name="interval">Default is four seconds</param>
        public void ShowErrorMessageBox(string message, Window owner = null, bool activateTimer = true,
            double interval = 4.0)
        {
            if (activateTimer)
            {
                try
                {
                    // A negative, NaN or too large interval makes TimeSpan.FromSeconds or the
                    // Interval setter throw, and the catch falls back to four seconds; with
                    // activateTimer false the previous interval is kept but not used.
                    _timer.Interval = TimeSpan.FromSeconds(interval);
                }
                catch (Exception e)
                {
                    _timer.Interval = TimeSpan.FromSeconds(4);
                    Logger.Error(
                        $"Please check arguments for call on ShowErrorMessageBox() -> double interval is requested.{Environment.NewLine}{e}");
                }
            }

            _viewModel.ImageSource = "/PdfCenter.UI;component/Images/infobox_cross.png";
            _viewModel.Color = "#FFFF7066";

            if (string.IsNullOrEmpty(message))
            {
                message = Resources.MessageBox_GeneralErrorMessage;
            }

            _viewModel.Message = message;

            ShowCustomMessageBox(owner, activateTimer);
        }

        /// <summary>
        /// Success message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="owner"></param>
        /// <param name="activateTimer">Default is true</param>
        /// <param name="interval">Default is four seconds</param>
        public void ShowSuccessMessageBox(string message, Window owner = null, bool activateTimer = true,
            double interval = 4.0)
        {
            if (activateTimer)
            {
                try
                {
                    _timer.Interval = TimeSpan.FromSeconds(interval);
                }
                catch (Exception e)
                {
                    _timer.Interval = TimeSpan.FromSeconds(4);
                    Logger.Error(
                        $"Please check arguments for call on ShowSuccessMessageBox() -> double interval is requested.{Environment.NewLine}{e}");
                }
            }

            _viewModel.ImageSource = "/PdfCenter.UI;component/Images/infobox_hook.png";
            _viewModel.Color = "#3f9ac9";

            if (string.IsNullOrEmpty(message))
            {
                message = Resources.MessageBox_GeneralSuccessMessage;
            }

            _viewModel.Message = message;

            ShowCustomMessageBox(owner, activateTimer);
        }

        private void ShowCustomMessageBox(Window owner = null, bool activateTimer = true)
        {
            _view = new CustomMessageBoxView();

            _view.SetViewModel(_viewModel);

            try
            {
                if (owner == null)
                {
                    try
                    {
                        // SingleOrDefault throws when more than one window reports IsActive, and
                        // then the main window becomes the owner; when no window is active the
                        // owner stays null.
                        _view.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                    }
                    catch (Exception)
                    {
                        _view.Owner = Application.Current.MainWindow;
                    }
                }
                else
                {
                    _view.Owner = owner;
                }

                // The timer starts before ShowDialog because ShowDialog blocks until the pop-up is
                // closed; started afterwards it would only run once the user had closed it.
                if (activateTimer) _timer.Start();

                _view.ShowDialog();
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _timer.Stop();
                _view.Close();
            }
            catch (Exception exception)
            {
                Logger.Error(exception.ToString());
            }
        }
    }
}
