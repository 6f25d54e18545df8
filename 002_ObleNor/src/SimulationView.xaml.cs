using ObleNor.Model.HelperClasses;
using ObleNor.ViewModel.Application.Explorer;
using ObleNor.ViewModel.Simulation;
using log4net;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;
using Description = System.ComponentModel.DescriptionAttribute;
using System.Security.Cryptography;
using System.IO;
using ObleNor.Model;
using System.Windows.Threading;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;
using LinearGradientBrush = System.Windows.Media.LinearGradientBrush;
using Brush = System.Windows.Media.Brush;
using GradientStop = System.Windows.Media.GradientStop;
using Brushes = System.Windows.Media.Brushes;
using ComboBox = System.Windows.Controls.ComboBox;
using Image = System.Windows.Controls.Image;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = ObleNor.Helpers.ExtendedMessageBox;


namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationView.xaml
    /// </summary>
    public partial class SimulationView : UserControl
    {
        public static readonly log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The dispatcher of the thread that created this control, normally the UI thread. Work
        /// running on other threads must go through it to touch WPF elements owned by this control.
        /// </summary>
        public System.Windows.Threading.Dispatcher UIDispatcher;

        public ObservableCollection<ComboBoxItem> cbItems { get; set; }
        public SelectionViewModel BndObj { get; set; }

        public SimulationView()
        {
            InitializeComponent();
            UIDispatcher = Dispatcher;
        }
    }
}
