using System.ComponentModel;

namespace ObleNor
{
    /// <summary>
    /// Base of the view models: property change notification and the log4net logger.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
