/*
 * Code-behind for a test simulation panel that only builds its XAML content. BndObj and cbItems
 * are public settable properties that nothing in this class assigns.
 */
using System.ComponentModel;
using ObleNor.ViewModel.Application.Explorer;
using log4net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Description = System.ComponentModel.DescriptionAttribute;
using System.Collections.ObjectModel;
using ObleNor.ViewModel.Application;
using System.Security.Cryptography;
using System.Windows.Threading;


namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationViewTest.xaml
    /// </summary>
    public partial class SimulationViewTest : UserControl
    {
        public static readonly log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ObservableCollection<ComboBoxItem> cbItems { get; set; }
        public SelectionViewModel BndObj { get; set; }

        public SimulationViewTest()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Runs only a DataContext check and reads the value into a local; nothing else happens on
        /// load.
        /// </summary>
        private void SimulationViewTest_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                var vm = this.DataContext;
            }
        }
    }
}
