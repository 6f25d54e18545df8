using ObleNor.ViewModel.Application;
using ObleNor.ViewModel.Application.Explorer;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationView.xaml
    /// </summary>
    public partial class SimulationView : UserControl
    {
        public SelectionViewModel BndObj { get; set; }

        public readonly static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SimulationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the child list of the project node whose header text is exactly
        /// "Cross-Sections". This is the same collection object, not a copy. If several nodes
        /// match, the last one wins. If no project is selected or nothing matches, the result is a
        /// new empty collection.
        /// </summary>
        private ObservableCollection<OCCTItem> GetSlices()
        {
            ObservableCollection<OCCTItem> slices = new ObservableCollection<OCCTItem>();
            // BndObj is never assigned in this class, so the owner must set it before this runs.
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
