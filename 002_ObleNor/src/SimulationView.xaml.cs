/*
 * Code-behind for the simulation panel. It keeps the control's Dispatcher for UI-thread access and
 * can list the cross-section slices of the last selected project. Its other event handlers are
 * empty.
 */
using ObleNor.ViewModel.Application;
using System;
using ObleNor.ViewModel.Application.Explorer;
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


namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationView.xaml
    /// </summary>
    public partial class SimulationView : UserControl
    {
        public static readonly log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The dispatcher of the thread that created the control, captured in the constructor for
        /// code running on other threads.
        /// </summary>
        public System.Windows.Threading.Dispatcher UIDispatcher;

        public ObservableCollection<ComboBoxItem> cbItems { get; set; }
        /// <summary>
        /// Must be assigned by outside code before GetSlices runs, since GetSlices reads it without
        /// a check.
        /// </summary>
        public SelectionViewModel BndObj { get; set; }

        public SimulationView()
        {
            InitializeComponent();
            UIDispatcher = Dispatcher;
        }

        /// <summary>
        /// Returns the Items collection of the last separator headed exactly "Cross-Sections", or a
        /// new empty collection when there is no project or no match.
        /// </summary>
        private ObservableCollection<OCCTItem> GetSlices()
        {
            ObservableCollection<OCCTItem> slices = new ObservableCollection<OCCTItem>();
            if (BndObj.ViewModel.SelectionViewModel.LastSelectedProject != null)
            { 
                ObservableCollection<TypeSeporatorItem> Items = BndObj.ViewModel.SelectionViewModel.LastSelectedProject.Items;
                if (Items.Count > 0 && Items != null)
                {
                    
                    foreach (var item in Items)
                    {
                        if (item.Header.ToString() == "Cross-Sections")
                        {
                            slices = item.Items;
                        }
                    }
                }
            }
            return slices;
        }

        private void OnDropDownOpened(object sender, EventArgs e)
        {

        }

        private void SimulationView_Loaded(object sender, RoutedEventArgs e)
        {
            var dataContext = this.DataContext;
        }

        private void LastSelectedSectionItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
          
        }

        private void SlicesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}
