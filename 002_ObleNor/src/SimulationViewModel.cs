/*
 * Holds the state of the simulation area: a reference to the ApplicationViewModel, the collection
 * of open simulation tabs, the selected tab, a list of slice names, and enabled and visibility
 * values. The constructor starts with an empty tab collection and the visibility string
 * "Collapsed". Each setter raises a change notification only when the value actually changes.
 */
using ObleNor.ViewModel.Application.Explorer;
using log4net.Repository.Hierarchy;
using System.Collections.ObjectModel;
using System;

namespace ObleNor
{
    public class SimulationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor and read-only after that; it gives access to the owning
        /// application view model.
        /// </summary>
        public ApplicationViewModel ViewModel { get; }

        /// <summary>
        /// Not initialised here, so it stays null until something assigns it.
        /// </summary>
        private ObservableCollection<string> _currentSliceList;
        public ObservableCollection<string> CurrentSliceList {
            get => _currentSliceList;
            set
            {
                if (Equals(_currentSliceList, value))
                    return;
                _currentSliceList = value;
                RaisePropertyChanged("CurrentSliceList"); 
            } 
        }

        private ObservableCollection<SimulationItemViewModel> _simulationTabs;
        public ObservableCollection<SimulationItemViewModel> SimulationTabs
        {
            get => _simulationTabs;
            set
            {
                if (Equals(_simulationTabs, value))
                    return;
                _simulationTabs = value;
                RaisePropertyChanged("SimulationTabs");
            }
        }

        private SimulationItemViewModel _simulationTabSelected;
        public SimulationItemViewModel SimulationTabSelected
        {
            get => _simulationTabSelected;
            set
            {
                if (Equals(_simulationTabSelected, value))
                    return;
                _simulationTabSelected = value;
                RaisePropertyChanged("SimulationTabSelected");
            }
        }

        /// <summary>
        /// Starts false, its default, and the constructor leaves it that way.
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        private string _isVisible;
        public string IsVisible
        {
            get => _isVisible;
            set
            {
                if (string.Equals(_isVisible, value, StringComparison.Ordinal))
                    return;
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public SimulationViewModel(ApplicationViewModel app)
        {
            ViewModel = app;
            IsVisible = "Collapsed";
            // Created empty so that bindings have a collection to observe before any tab is added.
            SimulationTabs = new ObservableCollection<SimulationItemViewModel>();
        }

        private void UpdateSimulationTabs()
        {
        }

        private void NewTab(string projectName)
        {
        }
    }
}
