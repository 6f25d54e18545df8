/*
 * Presents one simulation project as a tab. It keeps the project, a title taken from the project's
 * header, and two collections built side by side from the project's slices: one of
 * SimulationSliceViewModel objects and one of slice header strings, so index i in each refers to
 * the same slice. The constructor stores the project, sets the title, builds both collections
 * through InitialiseSlices and then assigns the slice view models to the project's
 * SimulationSlices. Each setter raises a change notification only when the value actually differs,
 * so bound views are not refreshed without reason.
 */
using ObleNor.ViewModel.Application.Explorer;
using ScottPlot;
using ScottPlot.WPF;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace ObleNor
{
    public class SimulationItemViewModel : BaseViewModel
    {
        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // Ordinal comparison means titles that differ only in letter case still count as a
                // change and raise a notification.
                if ( string.Equals( _title , value , StringComparison.Ordinal ) )
                    return;

                _title = value;
                RaisePropertyChanged( "Title" );
            }
        }

        private Project _simulationProject;
        public Project SimulationProject
        {
            get => _simulationProject;
            set
            {
                if ( Equals( _simulationProject , value ) )
                    return;

                _simulationProject = value;
                RaisePropertyChanged( "SimulationProject" );
            }
        }

        /// <summary>
        /// Nothing in this class keeps SelectedSliceIndex, SelectedSimulationSlice and
        /// SelectedSlice in step; each one is set on its own.
        /// </summary>
        private int _selectedSliceIndex;
        public int SelectedSliceIndex
        {
            get
            {
                return _selectedSliceIndex;
            }
            set
            {
                if ( _selectedSliceIndex == value )
                    return;

                _selectedSliceIndex = value;
                RaisePropertyChanged( "SelectedSliceIndex" );
            }
        }

        private ObservableCollection<SimulationSliceViewModel> _simulationSlices;
        public ObservableCollection<SimulationSliceViewModel> SimulationSlices
        {
            get => _simulationSlices;
            set
            {
                if ( Equals( _simulationSlices , value ) )
                    return;

                _simulationSlices = value;
                RaisePropertyChanged( "SimulationSlices" );
            }
        }

        private ObservableCollection<string> _simulationSliceList;
        public ObservableCollection<string> SimulationSliceList
        {
            get => _simulationSliceList;
            set
            {
                if ( Equals( _simulationSliceList , value ) )
                    return;

                _simulationSliceList = value;
                RaisePropertyChanged( "SimulationSliceList" );
            }
        }

        /// <summary>
        /// Held as text rather than a bool, so a binding receives the string itself. It starts as
        /// "Hidden", and both slice-loading methods set it to "Hidden" again.
        /// </summary>
        private string _showSimulationControls = "Hidden";
        public string ShowSimulationControls
        {
            get => _showSimulationControls;
            set
            {
                if ( string.Equals( _showSimulationControls , value , StringComparison.Ordinal ) )
                    return;

                _showSimulationControls = value;
                RaisePropertyChanged( "ShowSimulationControls" );
            }
        }

        private SimulationSliceViewModel _SelectedSimulationSlice;
        public SimulationSliceViewModel SelectedSimulationSlice
        {
            get { return _SelectedSimulationSlice; }
            set
            {
                if ( _SelectedSimulationSlice != value )
                {
                    _SelectedSimulationSlice = value;
                    RaisePropertyChanged( "SelectedSimulationSlice" );
                }
            }
        }

        private string _SelectedSlice;
        public string SelectedSlice
        {
            get { return _SelectedSlice; }
            set
            {
                if ( _SelectedSlice != value )
                {
                    _SelectedSlice = value;
                    RaisePropertyChanged( "SelectedSlice" );
                }
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if ( _isSelected != value )
                {
                    _isSelected = value;
                    RaisePropertyChanged( "IsSelected" );
                }
            }
        }

        public SimulationItemViewModel( Project simulationProject )
        {
            SimulationProject = simulationProject;
            // The project is dereferenced here, before the null check in InitialiseSlices, so a
            // null project throws at this point.
            Title = SimulationProject.Header.ToString();
            // The tab is created once the project's slices are loaded; the combo box reads them
            // from the project.
            InitialiseSlices();
            // Runs after InitialiseSlices so the project receives the freshly built collection
            // rather than null.
            SimulationProject.SimulationSlices = SimulationSlices;
        }

        public void InitialiseSlices()
        {
            ObservableCollection<string> SliceNameList = new ObservableCollection<string>();
            // Both collections are replaced, not cleared, so each call raises notifications for
            // SimulationSliceList and SimulationSlices, and views bound to the old instances
            // rebind to the new ones.
            SimulationSliceList = new ObservableCollection<string>();
            SimulationSlices = new ObservableCollection<SimulationSliceViewModel>();

            if ( !( SimulationProject is null ) )
            {
                ObservableCollection<OCCTItem> slicelist = SimulationProject.Slices;
                ShowSimulationControls = "Hidden";

                foreach (OCCTItem item in slicelist)
                {
                    // The cast requires every entry in Slices to be a SectionItem. Any other
                    // OCCTItem throws InvalidCastException and stops the loop partway, leaving
                    // both collections partly filled.
                    SimulationSlices.Add(new SimulationSliceViewModel((SectionItem)item));
                    SimulationSliceList.Add(item.Header.ToString());
                }

            }  
        }

        /// <summary>
        /// Appends one entry per project slice to the existing collections without replacing or
        /// emptying them. SimulationSlices and SimulationSliceList must already exist; the
        /// constructor creates them through InitialiseSlices.
        /// </summary>
        public void updateSliceList()
        {
            if ( !( SimulationProject is null ) )
            {
                ObservableCollection<OCCTItem> slicelist = SimulationProject.Slices;
                ShowSimulationControls = "Hidden";

                foreach (OCCTItem item in slicelist)
                {
                    SimulationSlices.Add(new SimulationSliceViewModel((SectionItem)item));
                    SimulationSliceList.Add(item.Header.ToString());
                }

            }

        }

    }

}
