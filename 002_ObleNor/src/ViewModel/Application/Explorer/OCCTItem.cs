/*
 * A tree-view model for one explorer node that mirrors an object held by the native geometry
 * kernel, which View, an OCCTProxy, reaches with the numeric tag as its handle. Property setters
 * raise change notifications. A name change can also be sent to the kernel, and a selection change
 * can be sent for water-table and boundary-surface nodes. Selecting a node records it as
 * LastSelectedItem on the project's SelectionViewModel. That shared selection state then drives
 * IsCrestChecked and loadCrestData. loadCrestData reads the stored crest from the kernel, or asks
 * the kernel for an estimate when none is stored, and updateCrestPointFromOCAF turns the kernel's
 * integer and fraction pairs into doubles, writes them into the section properties and draws the
 * crest point.
 */
using ObleNor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static System.Math;

namespace ObleNor.ViewModel.Application.Explorer
{
    public partial class OCCTItem : BaseViewModel
    {
        /// <summary>
        /// Tag type (Rock, Section)
        /// </summary>
        private ObjectType _objectType;
        /// <summary>
        /// The type picks the branch in updateName and select, so it decides which proxy call a
        /// name or selection change makes.
        /// </summary>
        public ObjectType ObjectType
        {
            get { return _objectType; }
            protected set { if (_objectType == value) return; _objectType = value; RaisePropertyChanged("ObjectType"); }
        }

        private Project _myProject;
        public Project Project
        {
            get { return _myProject; }
            // IsCrestChecked is also raised here because its getter reads through
            // Project.Explorer, so its value can change when the project changes.
            protected set { if (Equals(_myProject, value)) return; _myProject = value; RaisePropertyChanged("IsCrestChecked"); RaisePropertyChanged("Project"); }
        }

        private ObservableCollection<OCCTItem> _Items;

        public ObservableCollection<OCCTItem> Items
        {
            get { return _Items; }
            set { if (Equals(_Items, value)) return; _Items = value; RaisePropertyChanged("Items"); }
        }

        private int _Color;

        public int Color
        {
            get { return _Color; }
            set { if (_Color == value) return; _Color = value; RaisePropertyChanged("Color"); }
        }

        /// <summary>
        /// Header and Name share _name. Header raises both notifications, so bindings on either
        /// name refresh, and both setters end with updateName to send the new text to the kernel.
        /// </summary>
        public string Header
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value; RaisePropertyChanged("Name"); RaisePropertyChanged("Header"); updateName();
            }
        }

        /// <summary>
        /// Backing field for both IsSelected and IsExpanded.
        /// </summary>
        protected bool _IsSelected;

        private string _name;

        /// <summary>
        /// Name in the tree view
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value; RaisePropertyChanged("Name"); updateName();
            }
        }

        /// <summary>
        /// Is the item selected in the Tree View
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value)
                    return;


                log.Debug(Name + " Set Is Selected: " + value.ToString());


                // The field is set before select() because select reads _IsSelected to tell the
                // kernel the new state.
                _IsSelected = value;

                select();

                RaisePropertyChanged("IsSelected");
                RaisePropertyChanged("IsExpanded");
                // Project nodes are not recorded as the last selected item, so crest logic keyed
                // on LastSelectedItem never sees the project root through this setter.
                if (ObjectType != ObjectType.Project)
                {
                    Project.Explorer.ViewModel.SelectionViewModel.LastSelectedItem = this;
                }

            }
        }
        /// <summary>
        /// Reads and writes the same field as IsSelected, so expanding a node also marks it
        /// selected and raises both notifications. Unlike IsSelected, it records LastSelectedItem
        /// for every object type, Project included.
        /// </summary>
        public bool IsExpanded
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value)
                    return;


                log.Debug(Name + " Set Is Expanded: " + value.ToString());


                _IsSelected = value;

                select();

                Project.Explorer.ViewModel.SelectionViewModel.LastSelectedItem = this;

                RaisePropertyChanged("IsSelected");
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool IsCrestChecked
        {
            get
            {
                if (Project.Explorer.ViewModel.SelectionViewModel.LastSelectedItem != null)
                {
                    // Type checks here compare runtime class names as strings, so a subclass with
                    // a different class name does not match.
                    if (GetType().Name == "SectionItem")
                    {
                        // For a section item, the answer comes from the last selected section
                        // item's DisplayCrestChecked flag, not from this instance's own
                        // properties.
                        return Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.DisplayCrestChecked;
                    }
                    else if (Project.Explorer.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionPart" &&
                        Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionPart.Parent.Properties.DisplayCrestChecked)
                    {

                        return true;
                    }


                }
                return false;

            }
            set
            {
                // The setter stores nothing. When the value differs from the computed one it only
                // raises the notification, so bound views read the getter again.
                if (IsCrestChecked == value)
                {
                    return;
                }

                RaisePropertyChanged("IsCrestChecked");

            }
        }

        /// <summary>
        /// Global unique identifier
        /// </summary>
        private string _GUID;
        public string GUID
        {
            get { return _GUID; }
            private set
            {
                if (string.Equals(_GUID, value, StringComparison.Ordinal)) return;
                _GUID = value; RaisePropertyChanged("GUID");
            }
        }
        /// <summary>
        /// OCAF tag
        /// </summary>
        private double _tag;
        /// <summary>
        /// The tag is kept as a double and cast to IntPtr for each proxy call. The cast truncates
        /// any fractional part.
        /// </summary>
        public double tag
        {
            get { return _tag; }
            protected set { if (_tag == value) return; _tag = value; RaisePropertyChanged("tag"); }
        }

        private double? _HashCode;
        public double? HashCode
        {
            get { return _HashCode; }
            protected set { if (Nullable.Equals(_HashCode, value)) return; _HashCode = value; RaisePropertyChanged("HashCode"); }
        }

        /// <summary>
        /// Used only for section parts in updateName, where ParentTag.Value throws
        /// InvalidOperationException if it has no value.
        /// </summary>
        private double? _ParentTag;
        public double? ParentTag
        {
            get { return _ParentTag; }
            protected set { if (Nullable.Equals(_ParentTag, value)) return; _ParentTag = value; RaisePropertyChanged("ParentTag"); }
        }

        /// <summary>
        /// The proxy that talks to unmanaged C++
        /// </summary>
        private OCCTProxy _OCCTProxy;
        public OCCTProxy View
        {
            get { return _OCCTProxy; }
            protected set { if (Equals(_OCCTProxy, value)) return; _OCCTProxy = value; RaisePropertyChanged("View"); }
        }

        /// <summary>
        /// _name is assigned directly rather than through Name, so updateName does not run and the
        /// kernel is not called while the item is being built.
        /// </summary>
        public OCCTItem(string name, Project project, OCCTProxy proxy, double tag)
        {
            _name = name;
            Items = new ObservableCollection<OCCTItem>();
            Project = project;
            View = proxy;
            this.tag = tag;

            log.Debug("Init: " + ToString());
        }

        /// <summary>
        /// Leaves Items, Project and View null. Members that dereference Project or View, such as
        /// IsSelected, throw NullReferenceException until those are set.
        /// </summary>
        public OCCTItem() { }

        /// <summary>
        /// Maps the bench definition to the integer code the proxy expects: None gives 0,
        /// BenchNumber gives 1, BenchHeight gives 2. A null argument or any other value gives 0.
        /// </summary>
        private int getBenchDefinition(SectionItemProperties sliceProp)
        {
            int benchDefinitionCase = 0;
            if (sliceProp != null)
            {
                switch (sliceProp.benchDef)
                {
                    case BenchDef.None:
                        benchDefinitionCase = 0;
                        break;
                    case BenchDef.BenchNumber:
                        benchDefinitionCase = 1;
                        break;
                    case BenchDef.BenchHeight:
                        benchDefinitionCase = 2;
                        break;
                }
            }
            return benchDefinitionCase;
            
            
        }

        /// <summary>
        /// Acts only when coordsFound is 1. It expects localCoords to hold an integer and fraction
        /// pair for the crest position, globalCoords to hold three such pairs for x, y and z, and
        /// MyCrestCoords to hold at least three entries.
        /// </summary>
        private void updateCrestPointFromOCAF(SectionItem thisItem, IntPtr tag, List<IntPtr> localCoords, List<IntPtr> globalCoords, int coordsFound, int slopeSideInt, int benchDefinitionCase)
        {
            if (coordsFound == 1)
            {
                // Each value is rebuilt from an integer part and thousandths, for example (7, 250)
                // becomes 7.25.
                thisItem.Properties.CrestPosition.Value = convertToDouble((long)localCoords[0], (int)localCoords[1]);
                var curCrestX = convertToDouble((long)globalCoords[0], (int)globalCoords[1]);
                var curCrestY = convertToDouble((long)globalCoords[2], (int)globalCoords[3]);
                var curCrestZ = convertToDouble((long)globalCoords[4], (int)globalCoords[5]);

                // The "#.###" format keeps at most three decimals and drops trailing zeros, for
                // example 7.25 becomes "7.25" and 3.14159 becomes "3.142".
                thisItem.Properties.MyCrestCoords.ElementAt(0).Global = curCrestX.ToString("#.###");
                thisItem.Properties.MyCrestCoords.ElementAt(1).Global = curCrestY.ToString("#.###");
                thisItem.Properties.MyCrestCoords.ElementAt(2).Global = curCrestZ.ToString("#.###");


                if (thisItem.Properties.DisplayCrestChecked)
                {
                    SectionItemProperties sliceProp = thisItem.Properties;
                    thisItem.Properties.getBenchDefinition(sliceProp);
                    int slopeSide = thisItem.Properties.SlopeSide == true ? 1 : 0;
                    List<IntPtr> globalCoordMinBase = new List<IntPtr>();
                    List<IntPtr> globalCoordMaxBase = new List<IntPtr>();
                    List<IntPtr> globalCoordMinBenchSlope = new List<IntPtr>();
                    List<IntPtr> globalCoordMaxBenchSlope = new List<IntPtr>();
                    List<IntPtr> landingAreaCoord1List = new List<IntPtr>();
                    List<IntPtr> landingAreaCoord2List = new List<IntPtr>();
                    try
                    {
                        if (thisItem.Properties.CrestPosition.Value != null &&
                            thisItem.Properties.SlopeHeight.Value != null)
                        {
                        }
                    }
                    catch (Exception wRoot)
                    {
                        log.Fatal(wRoot);
                    }

                }
                // The point is drawn whenever coordinates were found, whether or not
                // DisplayCrestChecked is set.
                View.DrawCrestPoint((IntPtr)this.tag, curCrestX, curCrestY, curCrestZ);


            }

        }

        /// <summary>
        /// Resolves the section to work on from the current selection, falling back to this item
        /// when nothing is selected. Later steps read their settings from LastSelectedSectionItem
        /// and write their results to the resolved section.
        /// </summary>
        public void loadCrestData(int type)
        {
            SectionItem thisItem;
            int Itag = 0;
            var selectedItem = Project.Explorer.ViewModel.SelectionViewModel.LastSelectedItem;
            if (selectedItem == null)
            {
                selectedItem = this;
            }
            if (selectedItem.GetType().Name == "SectionItem")
            {
                Itag = (int)tag;
                thisItem = (SectionItem)selectedItem;
            }
            else if (selectedItem.GetType().Name == "SectionPart")
            {
                Itag = (int)tag;
                // A selected section part is resolved to its parent section, so crest data always
                // lands on a SectionItem.
                thisItem = ((SectionPart)selectedItem).Parent;
            }
            else
            {
                // Selections that are neither section items nor section parts load nothing.
                return;
            }
            // Nothing is loaded unless the last selected section has crest display turned on.
            if (Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.DisplayCrestChecked)
            {
                if (Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.MyCrestCoords.ElementAt(0).Global == "")
                {
                    List<IntPtr> statusList = new List<IntPtr>();
                    List<IntPtr> localCoords = new List<IntPtr>();
                    List<IntPtr> globalCoords = new List<IntPtr>();
                    // The proxy fills the three lists. A first status entry of 1 means a stored
                    // crest was found, and the coordinate lists then hold integer and fraction
                    // pairs.
                    View.LoadCrestFromOCAF((IntPtr)Itag, localCoords, globalCoords, statusList);
                    var slopeSideInt = Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.SlopeSide == true ? 1 : 0;
                    var benchDefinitionCase = getBenchDefinition(Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties);
                    if (statusList[0].ToInt32() == 1)
                    {
                        updateCrestPointFromOCAF(thisItem, (IntPtr)Itag, localCoords, globalCoords, statusList[0].ToInt32(), slopeSideInt, benchDefinitionCase);
                    }
                    else
                    {
                        // When no stored crest is found, the kernel is asked for an estimate. An
                        // unset slope height is passed as 0.0.
                        var slopeHeight = 0.0;
                        if (Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.SlopeHeight.Value != null)
                        {
                            slopeHeight = (double)Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.SlopeHeight.Value;
                        }
                        List<IntPtr> coordsEstimatedCrestHorizontal = new List<IntPtr>();
                        List<IntPtr> coordsEstimatedCrestFinalSlopeHeight = new List<IntPtr>();
                        View.GetInitialHorizontalCrestPos(Itag, coordsEstimatedCrestHorizontal, slopeHeight, slopeSideInt, benchDefinitionCase, coordsEstimatedCrestFinalSlopeHeight);
                        var c_curCrestX = coordsEstimatedCrestHorizontal[0].ToInt64();
                        var c_curCrestY = coordsEstimatedCrestHorizontal[1].ToInt64();
                        // The crest distance is the mean of the two returned integers, for example
                        // 10 and 14 give 12. Both are converted to double before adding, so the
                        // sum cannot overflow a long.
                        var c_curCrestDist = ((double)c_curCrestX + (double)c_curCrestY) / 2;
                        thisItem.Properties.CrestPosition.Value = c_curCrestDist;
                        var estSlopeHeight = coordsEstimatedCrestFinalSlopeHeight[0].ToInt64();
                        var estFracPart = coordsEstimatedCrestFinalSlopeHeight[1].ToInt32();
                        var estSlopeHeightTotalValue = convertToDouble(estSlopeHeight, estFracPart);
                        // Only a positive estimate is stored, so a zero or negative result leaves
                        // EstimatedSlopeHeight unchanged.
                        if (estSlopeHeightTotalValue > 0.0)
                        {
                            thisItem.Properties.EstimatedSlopeHeight.Value = estSlopeHeightTotalValue;
                        }
                    }
                }
                else
                {
                    List<IntPtr> statusList = new List<IntPtr>();
                    List<IntPtr> localCoords = new List<IntPtr>();
                    List<IntPtr> globalCoords = new List<IntPtr>();
                    try
                    {
                        // In this branch the status is passed on as it is, and
                        // updateCrestPointFromOCAF does nothing unless it is 1.
                        View.LoadCrestFromOCAF((IntPtr)Itag, localCoords, globalCoords, statusList);
                        var status = statusList[0].ToInt32();
                        var slopeSideInt = Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.SlopeSide == true ? 1 : 0;

                        var benchDefinitionCase = getBenchDefinition(Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties);
                        updateCrestPointFromOCAF(thisItem: thisItem, tag: (IntPtr)Itag, localCoords: localCoords, globalCoords: globalCoords, coordsFound: statusList[0].ToInt32(), slopeSideInt: slopeSideInt, benchDefinitionCase: benchDefinitionCase);
                    }
                    catch (Exception wRoot)
                    {
                        // Any exception, such as an empty status list, is logged as fatal and
                        // swallowed, so loadCrestData still returns normally.
                        log.Fatal(wRoot);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the current name to the kernel under this item's tag, choosing the proxy call by
        /// ObjectType. Nothing is sent when View is null.
        /// </summary>
        private void updateName()
        {
            log.Debug("Update Name: " + ToString());

            log.Debug(Name ?? "");

            if (View != null)
            {


                switch (ObjectType)
                {
                    case ObjectType.Rock:
                        View.SetShapeName((IntPtr)tag, _name);
                        break;
                    case ObjectType.SectionItem:
                        View.SetSliceItemName((IntPtr)tag, _name);
                        break;
                    case ObjectType.SectionPart:
                        // Section parts are addressed by their parent's tag together with their
                        // own tag.
                        View.SetSlicePartName((IntPtr)ParentTag.Value, (IntPtr)tag, _name);
                        break;
                    case ObjectType.Project:
                        // Project nodes have no kernel-side name, so this case only logs a
                        // warning.
                        log.Warn("This is not a use-case that should ever happen");
                        break;

                    default:
                        log.Warn("Cant get type of shape to register Selection");
                        break;
                }
            }
        }
        /// <summary>
        /// Passes the new IsSelected state to the 3D view for the items the kernel highlights
        /// itself: the water table and the boundary surface. Shapes, sections and layers are shown
        /// through OCCViewer.SelectionChanged by the tree.
        /// </summary>
        private void select()
        {
            // Other object types make no proxy call here.
            switch (ObjectType)
            {
                case ObjectType.WaterTable:
                    View.SelectWaterTable(_IsSelected);
                    break;
                case ObjectType.BoundarySurface:
                    View.SelectBoundarySurface(_IsSelected);
                    break;
            }
        }
        /// <summary>
        /// Joins an integer part and a fraction given in thousandths. Pow returns a double, so the
        /// division is not integer division: (12, 345) gives 12.345, and (12, 5) gives 12.005, not
        /// 12.5.
        /// </summary>
        private double convertToDouble(long intPrt, int fracPrt)
        {
            var size = 3;
            return intPrt + (fracPrt / Pow(10, size));
        }

        /// <summary>
        /// Produces the text used in debug logs: a leading space, then the runtime type name, name,
        /// tag and selection flag, separated by spaces.
        /// </summary>
        public override string ToString()
        {
            return String.Format(" {0} {1} {2} {3}", this.GetType().Name, Name, this.tag, _IsSelected);
        }

    }
}
