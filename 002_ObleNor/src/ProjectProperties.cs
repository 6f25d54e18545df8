/*
 * Shows project properties for a SelectionViewModel DataContext and, when Return is pressed,
 * copies the Header text box into the last selected project's Header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for ProjectProperties.xaml
    /// </summary>
    public partial class ProjectProperties : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SelectionViewModel BndObj;

        public ProjectProperties()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                BndObj = this.DataContext as SelectionViewModel;
                // The subscription is made each time Loaded runs with a DataContext, and the
                // handler only logs.
                BndObj.PropertyChanged += BndObj_PropertyChanged;
            }
            else
            {
                log.Error("GetTypeCant Load: Explorer");
            }
        }

        private void BndObj_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            log.Info("ProjectProperties PropertiesChanged");
        }

        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The DataContext is read again on every key press, so this does not depend on Loaded
            // having set BndObj; with no SelectionViewModel, or for keys other than Return,
            // nothing changes.
            BndObj = this.DataContext as SelectionViewModel;
            if (BndObj != null)
            {
                if (e.Key == Key.Return)
                {
                    BndObj.LastSelectedProject.Header = Header.Text;
                }
            }
        }
    }
}
