using GalaSoft.MvvmLight;

namespace PdfCenter.UI.Base
{
    /// <summary>
    /// Base of the view models that only notify property changes (RaisePropertyChanged by name or expression).
    /// </summary>
    public abstract class Notifier : ObservableObject
    {
    }
}
