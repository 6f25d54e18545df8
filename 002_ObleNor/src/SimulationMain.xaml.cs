/*
 * Code-behind for a user control that hosts simulation tabs. It takes an ApplicationViewModel from
 * DataContext, removes the recorded selected tab when a tab is closed, and, when the tab control's
 * selection changes, marks only the chosen tab as selected. It then mirrors that choice into the
 * explorer's selection state. BndObj is read in the constructor and again on Loaded, and both
 * handlers do nothing while it is null.
 */
using ObleNor.ViewModel.Application;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationMain.xaml
    /// </summary>
    public partial class SimulationMain : UserControl
    {
        public ApplicationViewModel BndObj { get; set; }

        public readonly static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SimulationMain()
        {
            // DataContext may not yet be inherited while the control is being constructed, so
            // BndObj can be null here; SimulationControl_Loaded reads it again.
            BndObj = (this.DataContext as ApplicationViewModel);

            InitializeComponent();
        }

        private void SimulationControl_Loaded(object sender, RoutedEventArgs e)
        {
            
            if (this.DataContext != null)
            {
                // The "as" cast yields null when DataContext is some other type, which is why the
                // handlers below still check BndObj.
                BndObj = (this.DataContext as ApplicationViewModel);
            }
            else
            {
                // BndObj keeps whatever the constructor assigned when there is no DataContext at
                // load time.
                SimulationMain.log.Debug($"Cant Load as ExplorerViewModel on SimulationMain");
            }
        }

        private void CloseSimulationTab(object sender, RoutedEventArgs e)
        {
            if (BndObj != null)
            {
                var activeTab = BndObj.SimulationViewModel.SimulationTabSelected;
                // Removes whichever tab is recorded in SimulationTabSelected, the value that
                // OnSimulationTabControl keeps current.
                BndObj.SimulationViewModel.SimulationTabs.Remove(activeTab);
            }
        }

        public void OnSimulationTabChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        public void OnSimulationTabControl(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null)
            {
                // pull active tab
                // send event to deselect or select tab
                var activeTab = ((sender as TabControl).SelectedItem as SimulationItemViewModel);

                // SelectedItem can be null, for example once the last tab is removed, and then no
                // selection state is touched.
                if (activeTab != null)
                {
                    // unselect the other tabs
                    foreach (var tab in BndObj.SimulationViewModel.SimulationTabs)
                    {
                        if (tab != activeTab)
                        {
                            tab.IsSelected = false;
                        }
                    }

                    // The tab's project, the view model's selected-tab pointer and the tab flag
                    // are all updated, and then the explorer's last selected item and project are
                    // set to the same project so that tabs and explorer agree.
                    activeTab.SimulationProject.IsSelected = true;
                    BndObj.SimulationViewModel.SimulationTabSelected = activeTab;
                    activeTab.IsSelected = true;
                    BndObj.Explorer.ViewModel.SelectionViewModel.LastSelectedItem = activeTab.SimulationProject;
                    BndObj.Explorer.ViewModel.SelectionViewModel.LastSelectedProject = activeTab.SimulationProject;
                }
            }
        }
    }
}
