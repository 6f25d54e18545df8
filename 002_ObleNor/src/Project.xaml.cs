/*
 * Represents one opened project as a WPF tab that the explorer tree binds to, and fills it from
 * the native OCAF document through the OCCTProxy in View. LoadWireFrames reads the wireframes on a
 * BackgroundWorker. Back on the calling thread it adds them to Shapes, then loads the water table,
 * boundary surface, rock properties and cross-sections in that order. It then makes this the
 * selected project and adds a simulation tab for it. IsSelected and IsExpanded share one backing
 * field, so tab selection, tree expansion and the selection view model's last selected item move
 * together. Save and SaveAs hand the writing to the OCCViewer.
 */
using log4net;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using ObleNor.ViewModel.Application.Explorer;
using System.Reflection;
using System.Collections.Generic;
using ObleNor.Tools;
using System.Windows.Threading;
using System.Linq;
using System.IO;
using System.Windows;

namespace ObleNor
{
    /// <summary>
    /// Being a TabItem, the project is itself the tab shown for it. INotifyPropertyChanged is
    /// implemented by hand so the tree can bind to its groups, collections and flags.
    /// </summary>
    public class Project : TabItem, INotifyPropertyChanged
    {
        #region Properties

        private OCCTProxy _view;
        /// <summary>
        /// Proxy to the native document and viewer. Every load, display and naming call in this
        /// class goes through it, so it must be set before any of them runs.
        /// </summary>
        public OCCTProxy View
        {
            get { return _view; }
            protected set
            {
                // Like every setter here, it returns early on an equal value, so bindings get no
                // change notice for a no-op assignment.
                if (Equals(_view, value))
                {
                    return;
                }
                _view = value;
                RaisePropertyChanged("View");
            }
        }
        /// <summary>
        /// Set from the viewer's OCAF path by the main constructor, and again after a successful
        /// SaveAs. The comparison is ordinal, so a change in letter case alone counts as a new
        /// location.
        /// </summary>
        private string _SaveLocation;
        /// <summary>
        ///The file where the project is saved (Cbf format) 
        /// </summary>
        public string SaveLocation
        {
            get { return _SaveLocation; }
            protected set
            {
                if (string.Equals(_SaveLocation, value, StringComparison.Ordinal))
                {
                    return;
                }
                _SaveLocation = value;
                RaisePropertyChanged("SaveLocation");
            }
        }

        /// <summary>
        /// Only the three-argument constructor sets this. The selection and simulation view models
        /// are reached through it by most methods below.
        /// </summary>
        public Explorer Explorer { get; }

        /// <summary>
        /// Top-level groups of the tree. The constructor creates "3D Models" and "Cross-Sections",
        /// and AddWaterTable and AddBoundarySurface append their own. Other methods find groups by
        /// these header strings, so renaming a header changes their lookups.
        /// </summary>
        private ObservableCollection<TypeSeporatorItem> items;
        public ObservableCollection<TypeSeporatorItem> Items
        {
            get { return items; }
            set
            {
                if (Equals(items, value))
                {
                    return;
                }
                items = value;
                RaisePropertyChanged("Items");
            }
        }
        private ObservableCollection<OCCTItem> shapes;
        public ObservableCollection<OCCTItem> Shapes
        {
            get { return shapes; }
            set
            {
                if (Equals(shapes, value))
                {
                    return;
                }
                shapes = value;
                RaisePropertyChanged("Shapes");
            }
        }
        private ObservableCollection<OCCTItem> slices;
        public ObservableCollection<OCCTItem> Slices
        {
            get { return slices; }
            set
            {
                if (Equals(slices, value))
                {
                    return;
                }
                slices = value;
                RaisePropertyChanged("Slices");
            }
        }
        /// <summary>
        /// listSelectedItems casts every entry to ShapeItem, so only shape items may be put here.
        /// </summary>
        private ObservableCollection<OCCTItem> selectedItems;
        public ObservableCollection<OCCTItem> SelectedItems
        {
            get { return selectedItems; }
            set
            {
                if (Equals(selectedItems, value))
                {
                    return;
                }
                selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }
        private ProjectParameters properties;
        public ProjectParameters Properties
        {
            get { return properties; }
            set
            {
                if (Equals(properties, value))
                {
                    return;
                }
                properties = value;
                RaisePropertyChanged("Properties");
            }
        }

        private ObservableCollection<SimulationItemViewModel> simulationtabs;
        public ObservableCollection<SimulationItemViewModel> SimulationTabs
        {
            get { return simulationtabs; }
            set
            {
                if (Equals(simulationtabs, value))
                {
                    return;
                }
                simulationtabs = value;
                RaisePropertyChanged("SimulationTabs");
            }
        }

        private ObservableCollection<SimulationSliceViewModel> simulationslices;
        public ObservableCollection<SimulationSliceViewModel> SimulationSlices
        {
            get { return simulationslices; }
            set
            {
                if (Equals(simulationslices, value))
                {
                    return;
                }
                simulationslices = value;
                RaisePropertyChanged("SimulationSlices");
            }
        }
        public OCCViewer myOCCViewer { get; }
        public IFolder Folder { get; }

        private bool _IsCheckBoxVisible;
        public bool IsCheckBoxVisible
        {
            get { return _IsCheckBoxVisible; }
            set
            {
                if (_IsCheckBoxVisible == value)
                {
                    return;
                }
                _IsCheckBoxVisible = value;
                RaisePropertyChanged("IsCheckBoxVisible");
            }
        }
        private bool _IsSelectorVisible;
        public bool IsSelectorVisible
        {
            get { return _IsSelectorVisible; }
            set
            {
                if (_IsSelectorVisible == value)
                {
                    return;
                }
                _IsSelectorVisible = value;
                RaisePropertyChanged("IsSelectorVisible");
            }
        }
        /// <summary>
        /// Starts as true. The IsChecked setter stores changes through SetIsChecked and raises the
        /// change notice itself.
        /// </summary>
        private bool? _isChecked = true;
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }
                SetIsChecked(value, true, true);
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Stores the value without raising PropertyChanged; callers other than the IsChecked
        /// setter get no notice.
        /// </summary>
        public void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked)
                return;

            _isChecked = value;
        }


        /// <summary>
        /// Starts as true, and the IsSelected getter reads this same field, so a new project
        /// reports itself expanded and selected.
        /// </summary>
        private bool _IsExpanded = true;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded == value)
                {
                    return;
                }
                setIsExpanded(value);
                RaisePropertyChanged("IsSelected");
                RaisePropertyChanged("IsExpanded");
            }
        }
        /// <summary>
        /// IsSelected shares the _IsExpanded backing field with IsExpanded, so selecting the tab
        /// expands it and deselecting collapses it. It hides TabItem.IsSelected: the setter also
        /// sets that one, and a change of that one (a tab click, the tree) comes back here through
        /// OnSelected and OnUnselected.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsExpanded; }
            set
            {
                // The base property is set before the check. If its value changes, TabItem calls
                // OnSelected or OnUnselected, which re-enter this setter. The inner call updates
                // the field, so this outer call then stops at the check.
                base.IsSelected = value;
                if (_IsExpanded == value)
                {
                    return;
                }
                setIsExpanded(value);
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Feeds selection made by the tab control or the tree into the shadowing IsSelected,
        /// keeping the shared field in step.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            IsSelected = true;
        }
        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            IsSelected = false;
        }

        /// <summary>
        /// Any expand, collapse, select or deselect also records this project as the selection view
        /// model's LastSelectedItem. Besides the two flags, it notifies "Project".
        /// </summary>
        private void setIsExpanded(bool value)
        {
            log.Debug(this.Header + " SetExpanded: " + value);
            _IsExpanded = value;
            Explorer.ViewModel.SelectionViewModel.LastSelectedItem = this;
            RaisePropertyChanged("Project");
            RaisePropertyChanged("IsSelected");
            RaisePropertyChanged("IsExpanded");
        }
        #endregion
        #region Events

        /// <summary>
        /// Starts with an empty handler, so raising the event without subscribers still calls a
        /// delegate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        protected void RaisePropertyChanged(string thePropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(thePropertyName));
        }

        #endregion
        #region Fields
        /// <summary>
        /// Logger keyed on the declaring type of the running method, which is Project.
        /// </summary>
        public static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        #region Constructors
        /// <summary>
        /// Shapes and Slices are created before Items because the two starting groups are built
        /// over them. oCCViewer must not be null, since its OcafPath is read here.
        /// </summary>
        public Project(Explorer expl, OCCTProxy proxy, OCCViewer oCCViewer) : base()
        {
            Shapes = new ObservableCollection<OCCTItem>();
            SelectedItems = new ObservableCollection<OCCTItem>();
            Slices = new ObservableCollection<OCCTItem>();
            Explorer = expl;
            View = proxy;
            myOCCViewer = oCCViewer;
            // A project made from an opened file starts with that file as its save location.
            SaveLocation = oCCViewer.OcafPath;
            Properties = new ProjectParameters();
            // Only these two groups exist until a water table or boundary surface is loaded.
            Items = new ObservableCollection<TypeSeporatorItem>
            {
                new TypeSeporatorItem("3D Models", Shapes, this),
                new TypeSeporatorItem("Cross-Sections", Slices, this)
            };
            SimulationTabs = new ObservableCollection<SimulationItemViewModel>();
            SimulationSlices = new ObservableCollection<SimulationSliceViewModel>();
        }

        /// <summary>
        /// Renames the native document to the new header and retitles every simulation tab whose
        /// SimulationProject is this project. It needs View and Explorer, which only the
        /// three-argument constructor sets.
        /// </summary>
        protected override void OnHeaderChanged(object oldHeader, object newHeader)
        {
            base.OnHeaderChanged(oldHeader, newHeader);
            View.SetName(Header.ToString());
            foreach (SimulationItemViewModel simTab in Explorer.ViewModel.SimulationViewModel.SimulationTabs)
            {
                if (this.Equals(simTab.SimulationProject))
                {
                    simTab.Title = Header.ToString();
                }
            }
        }



        /// <summary>
        /// Leaves View, Explorer, the viewer and every collection unset.
        /// </summary>
        public Project() : base()
        {

        }
        #endregion

        /// <summary>
        /// The three lists are parallel: entry i of each describes one shape, and names.Count sets
        /// the loop length, so ids and hashCodes must be at least that long. Each nint is narrowed
        /// to int by an explicit cast. For example, names of two files with ids 7 and 9 add two
        /// ShapeItems carrying ids 7 and 9, named by MyStrings.GetFileName.
        /// </summary>
        public void AddShape(List<string> names, List<nint> ids, List<nint> hashCodes)
        {
            for (int i = 0; i < names.Count; i++)
            {
                var name = names[i];
                var id = (int)ids[i];
                var OccHashCode = (int)hashCodes[i];
                Shapes.Add(new ShapeItem(this, MyStrings.GetFileName(name), View, id, OccHashCode));
                log.Debug(string.Format(" Added Shape: {0} {1} ", name, id));
            }
        }

        /// <summary>
        /// Loading Wireframes after opening a cbf file.
        /// </summary>
        public void LoadWireFrames(ApplicationViewModel ViewModel)
        {
            // DoWork runs on a worker thread and only calls the native loader. RunWorkerCompleted
            // runs on the thread that started the worker when it has a WPF dispatcher, so the UI
            // collections are only changed there.
            var backgroundWorker = new System.ComponentModel.BackgroundWorker();
            myOCCViewer.AVM.StatusBar.ProgressBar = Visibility.Visible;
            myOCCViewer.AVM.StatusBar.Text = "Loading";
            Project owner = this;
            var InputString = new Tuple<Project>(owner);
            // The native call fills the three parallel lists in place. They travel back together
            // with the project in one tuple as e.Result.
            backgroundWorker.DoWork += (o, e) =>
            {
                var tuple = e.Argument as Tuple<Project>;
                var names = new List<string>();
                var ids = new List<nint>();
                var hashList = new List<nint>();
                tuple.Item1.View.LoadWireframesFromOCAF(names, ids, hashList);
                var proccesProps = new Tuple<Project, List<string>, List<nint>, List<nint>>(tuple.Item1, names, ids, hashList);
                e.Result = proccesProps;
                return;
            };
            backgroundWorker.RunWorkerCompleted += (o, e) =>
            {
                // If DoWork threw, reading e.Result rethrows that error here, and none of the
                // loading below runs.
                var proccesOutput = e.Result as Tuple<Project, List<string>, List<nint>, List<nint>>;
                var owner = proccesOutput.Item1;
                // Shapes are added, and the display refreshed, only when wireframes came back. The
                // remaining loads run even for an empty document.
                if (proccesOutput.Item2.Count > 0)
                {
                    owner.AddShape(proccesOutput.Item2, proccesOutput.Item3, proccesOutput.Item4);
                    owner.View.SetDisplayMode(1);
                    owner.View.RefreshAIS();
                }
                // Set before the loads below because LoadRockProperties walks the groups of
                // LastSelectedProject, not of this. LoadSlices runs after AddShape because it
                // looks up each section part's shape in Shapes by tag.
                owner.Explorer.ViewModel.SelectionViewModel.LastSelectedProject = owner;
                owner.myOCCViewer.AVM.StatusBar.ProgressBar = Visibility.Hidden;
                owner.myOCCViewer.AVM.StatusBar.Text = "";

                //Upon loading, we populate the water table if exists, in case user needs it for a simulation.
                owner.LoadWaterTable();
                //Upon loading, we populate the boundary surface if exists, in case user needs it for a simulation.
                owner.LoadBoundarySurface();
                //Upon loading, we populate the rock parameters per solid, in case user needs to retieve it in the simulation
                owner.LoadRockProperties();
                //Upon loading, we populate the slices, so they are ready when user wants to add exclusions or simulate
                owner.LoadSlices();
                //Make the project selected on load effetive
                owner.Explorer.ViewModel.SelectionViewModel.SelectedProject = owner;

                owner.Explorer.ViewModel.SelectionViewModel.LastSelectedProject = owner;

                //Add a tab for the simulation of this project
                ViewModel.SimulationViewModel.SimulationTabs.Add(new SimulationItemViewModel(owner));
                return;
            };
            // The project goes in as a one-item tuple, which DoWork unpacks from e.Argument.
            backgroundWorker.RunWorkerAsync(InputString);
        }

        /// <summary>
        /// Reads two stored lists, "RoadVertical" and "RoadWidth", from propValues at the index of
        /// their name in propNames. A name that is missing leaves an empty list. Roads come from
        /// element 3 onward, paired by position. For example, with RoadVertical holding code 1 and
        /// values 10, 20 from element 3, and RoadWidth holding code 0 and values 5, 6, two roads
        /// result: index 1 with Z 10 and width 5, and index 2 with Z 20 and width 6.
        /// </summary>
        public void LoadRoads(List<String> propNames, List<List<String>> propValues, SectionItem sectionItem)
        {
            var road = new ObservableCollection<Road>();
            var roadAndRoadWidth = new List<List<string>>();
            List<string> roadVertices = new List<string>();
            List<string> roadWidth = new List<string>();
            int index = 0;
            // Only the last list stored under each name is kept.
            foreach (var propName in propNames)
            {
                if (propName == "RoadVertical")
                {
                    roadVertices = propValues.ElementAt(index);
                }
                else if (propName == "RoadWidth")
                {
                    roadWidth = propValues.ElementAt(index);
                }
                index++;
            }

            roadAndRoadWidth.Add(roadVertices);
            roadAndRoadWidth.Add(roadWidth);

            if (roadAndRoadWidth.Count > 0)
            {
                {

                    int startFrom = 1;
                    // Counts over the first list, RoadVertical. The RoadWidth list must reach the
                    // same length, or ElementAt throws.
                    for (int VertexCount = startFrom + 2; VertexCount < roadAndRoadWidth.ElementAt(0).Count; VertexCount++)
                    {
                        //contains a whole road, and its width
                        Road roads = new Road(sectionItem);

                        foreach (var Road in roadAndRoadWidth)
                        {
                            //Get current road index
                            roads.SetIndex(startFrom); //sets from 1 onwards

                            //Search road type: road or RoadWidth
                            int roadsType = (int)(int.Parse(Road.ElementAt(1)));
                            // The type code sits at element 1 of each list, so which field is
                            // filled follows that code, not which name the list came from. Codes
                            // other than 0 and 1 fill neither field, and a non-numeric code makes
                            // int.Parse throw.
                            switch (roadsType)
                            {
                                //Define Road Width
                                case 0:
                                    roads.Width = double.Parse(Road.ElementAt(VertexCount));
                                    break;
                                //Define Road XYZ
                                case 1:
                                    roads.Vertical_Position_Z = double.Parse(Road.ElementAt(VertexCount));
                                    break;
                            }
                        }

                        //Proper Road creation, and add it to collection
                        if (roads.Width != 0 && roads.Vertical_Position_Z != 0)
                        {
                            // A road is kept only when both width and Z are non-zero. startFrom
                            // advances only then, so the kept roads are numbered 1, 2, 3 without
                            // gaps.
                            road.Add(roads);
                            startFrom++;
                        }
                    }

                    //Final return of VM readable roads
                    foreach (var road1 in road)
                    {
                        sectionItem.Properties.MyRoads.Add(road1);
                    }
                }
            }
        }

        /// <summary>
        /// Skips the first two entries and parses the rest as doubles with the current culture. For
        /// example, entries "a", "b", "3", "4" give 3 and 4. Fewer than three entries give an empty
        /// list and true.
        /// </summary>
        public Boolean ConvertMultiPropertyArrayToDouble(List<string> propValues, ref List<double> doublePropValues)
        {
            //This function converts string array to Double array.

            var doublePropValuesArr = new List<double>();
            double propValueDouble = 0;

            // Starts at element 2; elements 0 and 1 hold other data, such as the type code
            // LoadRoads reads from element 1.
            for (int v = 2; v < propValues.Count; v++)
            {
                if (double.TryParse(propValues.ElementAt(v), out propValueDouble))
                {
                    doublePropValuesArr.Add(propValueDouble);
                }
                else
                {
                    return false;
                }
            }
            // The output list is replaced only after every entry parsed. A failure returns false
            // and leaves the caller's list unchanged.
            doublePropValues = doublePropValuesArr;
            return true;
        }

        /// <summary>
        /// For each shape in the "3D Models" group, reads its stored rock properties and writes
        /// them into its Properties. It reaches each shape through LastSelectedShape, so every
        /// shape in turn becomes the last selected shape and is marked selected.
        /// </summary>
        public void LoadRockProperties()
        {
            // Walks LastSelectedProject's groups, which LoadWireFrames sets to this project just
            // before calling.
            foreach (TypeSeporatorItem _SolidItems in Explorer.ViewModel.SelectionViewModel.LastSelectedProject.Items.Where(item => item.Header.ToString() == "3D Models"))
            {
                foreach (var shapeItem in _SolidItems.Items) //Goes thro each SolidItem, e.g., Cone_1
                {
                    var propNames = new List<string>();
                    var propValues = new List<string>();
                    var ids = new List<nint>();

                    // The shape's tag selects which stored properties are read. Names and values
                    // come back as parallel lists.
                    View.LoadRockPropertiesFromOCAF(propNames, propValues, ids, (System.IntPtr)(long)shapeItem.tag);

                    //Scan for MaterialPropertyType
                    string res = propNames.FirstOrDefault(stringToCheck => stringToCheck.Contains("MaterialPropertyType"));
                    int? MaterialPropertyTypeIndex = null;

                    // If the name occurs more than once, the last one wins. Its value must be an
                    // integer, or int.Parse throws.
                    for (int NameIndex = 0; NameIndex < propNames.Count; NameIndex++)
                    {
                        if (propNames.ElementAt(NameIndex).Contains("MaterialPropertyType"))
                            MaterialPropertyTypeIndex = int.Parse(propValues.ElementAt(NameIndex));
                    }
                    // Every write below goes through LastSelectedShape, so it must point at this
                    // shape first.
                    Explorer.ViewModel.SelectionViewModel.LastSelectedShape = (ShapeItem)shapeItem;

                    // Code 1 selects Hoek_Brown and code 2 Mohr_Coulomb, as both strengthModel and
                    // MaterialPropertyType. Any other code, or none, leaves both as they were.
                    if (MaterialPropertyTypeIndex == 1)
                    {
                        StrengthModel strengthModel = StrengthModel.None;
                        strengthModel = StrengthModel.Hoek_Brown;
                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.strengthModel = strengthModel;
                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.MaterialPropertyType = strengthModel;
                    }

                    else if (MaterialPropertyTypeIndex == 2)
                    {
                        StrengthModel strengthModel = StrengthModel.None;
                        strengthModel = StrengthModel.Mohr_Coulomb;
                        shapeItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.strengthModel = strengthModel;
                        shapeItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.MaterialPropertyType = strengthModel;
                    }

                    Explorer.ViewModel.SelectionViewModel.LastSelectedShape = (ShapeItem)shapeItem;
                    // Marks each shape selected in turn.
                    shapeItem.IsSelected = true;

                    int count = 0;
                    foreach (string propName in propNames)
                    {
                        // Every value is parsed with the invariant culture before its name is
                        // checked, so any non-numeric value throws, even one for a name that is
                        // not used.
                        Double Temp = double.Parse(propValues.ElementAt(count), System.Globalization.CultureInfo.InvariantCulture);
                        if (propName == "UnitWeight")
                        {
                            Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.UnitWeight.Value = Temp;
                        }
                        if (propName == "BenchFaceAngle")
                        {
                            Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.BenchFaceAngle.Value = Temp;
                        }
                        if (propName == "MinBermWidth")
                        {
                            Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.MinBermWidth.Value = Temp;
                        }
                        if (propName == "BenchHeight")
                        {
                            Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.BenchHeight.Value = Temp;
                        }

                        // Strength values apply only when a MaterialPropertyType entry exists.
                        // Hoek-Brown names are read only under code 1 and Mohr-Coulomb names only
                        // under code 2, so a stored Phi on a Hoek-Brown shape is ignored.
                        if (res != null && MaterialPropertyTypeIndex != null)
                        {
                            switch (MaterialPropertyTypeIndex)
                            {
                                case 1: //HoekBrown
                                    if (propName == "Sigma_ci")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.Sigma_ci.Value = Temp;
                                    }
                                    if (propName == "GeologicalStrengthIndex")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.GeologicalStrengthIndex.Value = Temp;
                                    }
                                    if (propName == "m_i")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.m_i.Value = Temp;
                                    }
                                    if (propName == "Sigma3_max")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.Sigma3_max.Value = Temp;
                                    }
                                    if (propName == "DisturbanceFactor")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.DisturbanceFactor.Value = Temp;
                                    }
                                    break;
                                case 2: //Mohr
                                    if (propName == "Phi")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.Phi.Value = Temp;
                                    }
                                    if (propName == "Cohesion")
                                    {
                                        Explorer.ViewModel.SelectionViewModel.LastSelectedShape.Properties.Cohesion.Value = Temp;
                                    }
                                    break;
                            }
                        }
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills "Cross-Sections" with the stored sections and their layers. Everything is read
        /// before the items are built, because building them writes their starting values to the
        /// document. The crest and then the slope height are set last, so the benches are built
        /// from all the other values; the water points after them, since new benches cancel the
        /// water table.
        /// </summary>
        public void LoadSlices()
        {
            var names = new List<string>();
            var tags = new List<nint>();
            // Names and tags are parallel, one entry per stored section.
            View.LoadSlicesFromOCAF(names, tags);
            for (int i = 0; i < names.Count; i++)
            {
                var propNames = new List<string>();
                var propValues = new List<List<string>>();
                // Each section property name has its own list of strings, whose values start at
                // element 2.
                View.LoadSlicePropertiesFromOCAF(tags[i], propNames, propValues);
                var partNames = new List<string>();
                var partTags = new List<nint>();
                var partHashCodes = new List<nint>();
                var partShapeTags = new List<nint>();
                // Four parallel lists, one entry per part of this section. partShapeTags links
                // each part to its source shape.
                View.LoadSlicePartsFromOCAF(tags[i], partNames, partTags, partHashCodes, partShapeTags);
                var partPropNames = new List<List<string>>();
                var partPropValues = new List<List<string>>();
                // A name list and a value list are added for each part before the call, and the
                // native loader fills them in place through Last().
                foreach (var partTag in partTags)
                {
                    partPropNames.Add(new List<string>());
                    partPropValues.Add(new List<string>());
                    View.LoadSlicePartPropertiesFromOCAF(partTag, tags[i], partPropNames.Last(), partPropValues.Last());
                }

                // The section is added to Slices before its parts, and the tag is narrowed to int.
                var sectionItem = new SectionItem(names[i], this, View, (int)tags[i]);
                Slices.Add(sectionItem);
                for (int j = 0; j < partNames.Count; j++)
                {
                    // Finds the source shape in Shapes by tag, so Shapes must be loaded first. No
                    // match gives a null shape for the part.
                    var ofShapeItem = Shapes.OfType<ShapeItem>().FirstOrDefault(shape => shape.tag == (int)partShapeTags[j]);
                    var part = new SectionPart(partNames[j], this, View, (int)partTags[j], ofShapeItem, sectionItem, (int)partHashCodes[j]);
                    sectionItem.Items.Add(part);
                    for (int k = 0; k < partPropNames[j].Count; k++)
                    {
                        // A stored bench definition is also the section's, which the benches use.
                        if (partPropNames[j][k] == "benchDef")
                            sectionItem.Properties.benchDef = (BenchDef)Enum.Parse(typeof(BenchDef), partPropValues[j][k]);
                        // Each stored name must be a property of SectionPartProperties. Number
                        // entries take an invariant-culture double, and any other property takes
                        // the text parsed as its own enum type.
                        var property = typeof(SectionPartProperties).GetProperty(partPropNames[j][k]);
                        if (property.GetValue(part.Properties) is ViewModel.Input.NumberEntryViewModel number)
                            number.Value = double.Parse(partPropValues[j][k], System.Globalization.CultureInfo.InvariantCulture);
                        else
                            property.SetValue(part.Properties, Enum.Parse(property.PropertyType, partPropValues[j][k]));
                    }
                }

                // Values of -98 and below mark an empty entry.
                foreach (var propName in propNames.OrderBy(name => name == "SlopeHeight" ? 2 : name == "CrestPosition" ? 1 : 0))
                {
                    // The sort key is 0 for other names, 1 for CrestPosition and 2 for
                    // SlopeHeight. OrderBy is stable, so stored order is kept within each key. For
                    // example, SlopeHeight, A, CrestPosition, B becomes A, B, CrestPosition,
                    // SlopeHeight.
                    var values = new List<double>();
                    ConvertMultiPropertyArrayToDouble(propValues[propNames.IndexOf(propName)], ref values);
                    // A name with no matching property gives null here and matches no branch
                    // below, so it is skipped.
                    var property = typeof(SectionItemProperties).GetProperty(propName);
                    object entry = property?.GetValue(sectionItem.Properties);
                    // Only the first value is used. A number entry takes it as is, a text entry
                    // takes its string form, and a bool property becomes true only for exactly 1.
                    if (entry is ViewModel.Input.NumberEntryViewModel number && values[0] > -98)
                        number.Value = values[0];
                    else if (entry is TextEntryViewModel text && values[0] > -98)
                        text.Value = values[0].ToString();
                    else if (entry is bool)
                        property.SetValue(sectionItem.Properties, values[0] == 1);
                }
                // Roads are rebuilt from the same property lists and appended to the section's
                // MyRoads.
                LoadRoads(propNames, propValues, sectionItem);

                // Stored toe first and boundary point last, as X, Y, Z triples.
                var water = new List<double>();
                // Water points load only when the name is stored and every value parses.
                if (propNames.Contains("WaterPoints") && ConvertMultiPropertyArrayToDouble(propValues[propNames.IndexOf("WaterPoints")], ref water))
                {
                    // Walks whole X, Y, Z triples, ignoring one or two trailing values. The point
                    // index is p / 3. The flag is true only for the last triple, and only when
                    // there is more than one. For example, 9 values give points 0, 1 and 2, with
                    // the flag on point 2. A single triple is never flagged.
                    for (int p = 0; p + 2 < water.Count; p += 3)
                    {
                        bool wasAdded = false;
                        sectionItem.Properties.WaterDrawerPoints.AddConfirmedValidPoint(new WaterDrawerPoint(water[p], water[p + 1], water[p + 2], p > 0 && p + 3 == water.Count, p / 3, false), ref wasAdded);
                    }
                    // Runs once all points are in, drawing them and then building the table from
                    // them.
                    var generator = new WatertableGenerator(sectionItem);
                    generator.DrawNewPoints();
                    generator.GenerateWaterTable();
                }
            }
        }

        /// <summary>
        /// Only the first stored water table is used. Its id is passed on, and the view is redrawn.
        /// </summary>
        public void LoadWaterTable()
        {
            var names = new List<string>();
            var ids = new List<nint>();
            View.LoadWaterTableFromOCAF(names, ids);
            if (names.Count > 0)//If Water Table loaded, it will pass its ID for drawing it
            {
                // IntPtr.ToInt32 throws on a 64-bit process when the id does not fit in an int.
                AddWaterTable(((System.IntPtr)ids.ElementAt(0)).ToInt32());

                View.SetDisplayMode(1);
                View.UpdateCurrentViewer();

            }
        }
        /// <summary>
        /// Add Water table to TypeSeporatorItems
        /// </summary>
        public void AddWaterTable(Int32 id)
        {
            // Loops over a copy, because removing from an ObservableCollection inside a foreach
            // over it throws. Any earlier group is replaced, and the new one goes to the end of
            // Items.
            foreach (TypeSeporatorItem item in Items.ToList<TypeSeporatorItem>())
            {
                if (item.Header.ToString().Equals("Water Table"))
                    Items.Remove(item);
            }
            var WaterTableItem = new TypeSeporatorItem("Water Table", this, View, id, ObjectType.WaterTable);
            Items.Add(WaterTableItem);
        }

        /// <summary>
        /// Same flow as LoadWaterTable, for the boundary surface: only the first stored one is
        /// used.
        /// </summary>
        public void LoadBoundarySurface()
        {
            var names = new List<string>();
            var ids = new List<nint>();
            View.LoadBoundarySurfaceFromOCAF(names, ids);
            if (names.Count > 0)//If Boundary surface loaded, it will pass its ID for drawing it
            {
                AddBoundarySurface(((System.IntPtr)ids.ElementAt(0)).ToInt32());

                View.SetDisplayMode(1);
                View.UpdateCurrentViewer();

            }
        }
        /// <summary>
        /// Replaces any existing "Boundary Surface" group, looping over a copy. The new group goes
        /// to the end of Items and, unlike the water table group, also gets a Name.
        /// </summary>
        public void AddBoundarySurface(Int32 id)
        {
            foreach (TypeSeporatorItem item in Items.ToList<TypeSeporatorItem>())
            {
                if (item.Header.ToString().Equals("Boundary Surface"))
                    Items.Remove(item);
            }
            var breakPointSurfaceItem = new TypeSeporatorItem("Boundary Surface", this, View, id, ObjectType.BoundarySurface);
            breakPointSurfaceItem.Name = "Boundary Surface";
            Items.Add(breakPointSurfaceItem);
        }

        /// <summary>
        /// Is MouseUp or RightMouseUp
        /// </summary>
        /// <param name="pickStatusSingle"></param>
        /// <param name="pickStatusShift"></param>
        public void UpdateSelected(int? pickStatusSingle, int? pickStatusShift)
        {
            log.Debug("Update selected shapes from AIS");
            // Only single-pick status 1 changes anything. It clears the native selection, unchecks
            // and deselects the shapes in "3D Models" and sends each one's state back through
            // updateSelection, then deselects the water table and boundary surface groups.
            if (pickStatusSingle != null)
            {
                switch (pickStatusSingle)
                {
                    // single select
                    case 1:
                        View.ClearSelected();
                        foreach (TypeSeporatorItem item in this.Items)
                        {
                            if (item.Header == "3D Models")
                            {
                                item.IsSelectorChecked = false;
                                foreach (ShapeItem s in item.Items)
                                {
                                    s.IsSelected = false;
                                    s.updateSelection();
                                }
                            }
                            if (item.Header == "Water Table")
                            {
                                item.IsSelected = false;
                                item.IsSelectorChecked = false;
                            }
                            else if (item.Header == "Boundary Surface")
                            {
                                item.IsSelected = false;
                                item.IsSelectorChecked = false;
                            }
                            else if (item.Header == "Cross-Sections")
                            {
                                foreach (OCCTItem s in item.Items)
                                {
                                    SectionItem sectionit = (SectionItem)s;
                                }
                            }
                        }
                        break;
                }
            }
            // Both pick statuses of the last selected project's viewer are reset whatever came in,
            // so each pick is handled once.
            Explorer.ViewModel.SelectionViewModel.LastSelectedProject.myOCCViewer.PickStatus = null;
            Explorer.ViewModel.SelectionViewModel.LastSelectedProject.myOCCViewer.PickStatusShift = null;
        }

        /// <summary>
        /// Logs the selected names and then each item's IsSelected. Every entry is cast to
        /// ShapeItem, so any other item type throws.
        /// </summary>
        public void listSelectedItems()
        {
            string s = "Selected Items: [ ";
            foreach (ShapeItem item in SelectedItems)
            {
                s = s + item.Name + ", ";
                log.Debug(item.IsSelected);
            }
            log.Debug(s + " ]");
        }
        /// <summary>
        /// The save itself is done by the viewer; this project's SaveLocation is not changed.
        /// </summary>
        public void Save()
        {
            myOCCViewer.Save();
        }
        /// <summary>
        /// Cancelling the dialog changes nothing. On OK the header becomes the file name without
        /// extension, for example "north" for north.cbf. Through OnHeaderChanged, this also renames
        /// the native document and the simulation tabs before the viewer writes the file.
        /// SaveLocation is updated only after SaveAs returns.
        /// </summary>
        public void SaveAs()
        {
            var dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "OpenCascade binary File (*.cbf)|*.cbf|All files (*.*)|*.*";
            dlg.Title = "Save file as...";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var filePath = dlg.FileName;
                this.Header = Path.GetFileNameWithoutExtension(filePath);
                myOCCViewer.SaveAs(filePath);
                SaveLocation = filePath;
            }
        }
    }
}
