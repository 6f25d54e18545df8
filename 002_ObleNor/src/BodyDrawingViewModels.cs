/*
 * Tracks the 3D pointer over a section view, turns it into candidate water-table points, and keeps
 * the drawn water line and its table rows in step with the confirmed points.
 * MousePointerCoordinates reads the pointer from the native view and decides which drawing mode
 * applies. In water mode it snaps the pointer to the bench nearest in height and records an
 * unconfirmed point. WatertableGenerator turns the confirmed points of a SectionItem into
 * GroundWater rows and a drawn line. WatertableGlobalPoint rows write edits back into those
 * confirmed points and redraw them. The native view returns each coordinate as an integer part and
 * a thousandths part.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using static ObleNor.WatertableGenerator;
using Newtonsoft.Json.Linq;
using ObleNor.ViewModel.Application.Explorer;
using static ObleNor.MousePointerCoordinates;
using static System.Collections.Specialized.BitVector32;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Security.Policy;
using System.Runtime.ConstrainedExecution;

namespace ObleNor
{
    /// <summary>
    /// Bindable pointer coordinates plus helpers; apart from the property setters, its methods act
    /// on the project and section item last selected in the SelectionViewModel they are given.
    /// </summary>
    public class MousePointerCoordinates : BaseViewModel
    {
        double _GlobalX;
        double _GlobalY;
        double _GlobalZ;
        /// <summary>
        /// Each setter compares with exact double equality and raises PropertyChanged only when the
        /// value really changes, so writing the same coordinate twice notifies once.
        /// </summary>
        public double GlobalX
        {
            get { return _GlobalX; }
            set
            {
                if (_GlobalX == value)
                    return;
                _GlobalX = value;
                this.RaisePropertyChanged("GlobalX");
            }
        }
        public double GlobalY
        {
            get { return _GlobalY; }
            set
            {
                if (_GlobalY == value)
                    return;
                _GlobalY = value;
                this.RaisePropertyChanged("GlobalY");
            }
        }

        public double GlobalZ
        {
            get { return _GlobalZ; }
            set
            {
                if (_GlobalZ == value)
                    return;
                _GlobalZ = value;
                this.RaisePropertyChanged("GlobalZ");
            }
        }
        /// <summary>
        /// Starts empty and is filled by UpdateXYZ with a text such as "X: 1.5 Y: 2 Z: -3".
        /// </summary>
        private string globalXYZ = "";
        public string GlobalXYZ
        {
            get { return globalXYZ; }
            set
            {
                if (globalXYZ == value)
                    return;
                globalXYZ = value;
                this.RaisePropertyChanged("GlobalXYZ");
            }
        }
        public MousePointerCoordinates()
         {

        }

        /// <summary>
        /// Returns a mode code: -1 when no project is selected, 1 for the crest selector, 2 for
        /// water or crest drawing, and 0 otherwise, including a selected SectionItem with neither
        /// tool on.
        /// </summary>
        public int GetMousePointerUpdate(SelectionViewModel thisItem)
        {
            var occP = thisItem.LastSelectedProject;
            int updateType = 0;
            if (occP != null)
            {
                var target = thisItem.LastSelectedItem;
                if (target != null)
                {
                    // An exact type comparison, so an object of a type derived from SectionItem
                    // falls to the crest-drawer branch instead.
                    if (target.GetType().Equals(typeof(SectionItem)))
                    {
                        var sectionItem = thisItem.LastSelectedSectionItem;
                        // The crest selector wins when both section flags are true; the water
                        // drawer is checked only if it is off.
                        if (sectionItem.IsCrestSelectorEnabled == true)
                        {
                            updateType = 1;
                        }
                        else if (sectionItem.IsWaterDrawerEnabled == true)
                        {
                            updateType = 2;
                        }
                    }
                    else if (occP.myOCCViewer.AVM.IsCrestDrawerEnabled == true)
                    {
                        updateType = 2;
                    }
                    else
                    {
                        updateType = 0;
                    }

                }
                else
                {
                    updateType = 0;
                }
            }
            else
            {
                updateType = -1;
            }
            return updateType;
        }

        /// <summary>
        /// Snaps the hovered point to the bench nearest in height and records it as the unconfirmed
        /// water point; does nothing unless the section's water drawer is on. The last selected
        /// section item must not be null, since GetType is called on it.
        /// </summary>
        public void UpdateWaterTable(SelectionViewModel thisItem, int myXmax, int myYmax)
        {
            var sectionItem = thisItem.LastSelectedSectionItem;
            if (sectionItem.GetType().Equals(typeof(SectionItem)))
            {
                if (sectionItem.IsWaterDrawerEnabled == true)
                {
                    // Must run first: it writes occP.myOCCViewer.MousePointerPosX/Y/Z, which are
                    // read below as the pointer position.
                    UpdateHoveredObjectXYZ(thisItem, myXmax, myYmax);
                    var occP = thisItem.LastSelectedProject;

                    //Check if  Perpendicular from a benchline on the slice overlaps the current.

                    List<double> BenchZ = sectionItem.Properties.Benches_GlobalZ;
                    List<double> Bench_StartX = sectionItem.Properties.Benches_GlobalX_Start;
                    List<double> Bench_EndX = sectionItem.Properties.Benches_GlobalX_End;
                    // Both limits are percentages: a bench counts only if its Z is within 8% of
                    // the pointer Z, and the pointer snaps to the bench end only within 2% of the
                    // bench length.
                    double lowTransVal = 8; //8%
                    double lowPerpVal = 2; //2%
                    bool valid = false;

                    double selected_BX = 0;
                    double selected_BZ = 0;
                    double selected_BYM = 0;

                    //Get deltaZ's of existing benches with current, shortlisting the benches within range. (lowTransVal)
                    var differenceBenchTransverseZ = new List<double>();
                    var differencePointXsPerpX = new List<double>();
                    var deltaXs_Little = new List<double>();
                    double mousePointerPosX = (double)occP.myOCCViewer.MousePointerPosX;
                    double mousePointerPosY = (double)occP.myOCCViewer.MousePointerPosY;
                    double mousePointerPosZ = (double)occP.myOCCViewer.MousePointerPosZ;
         
                    foreach (var _BZ in BenchZ)
                    {
                        // Relative difference against the mean magnitude, e.g. bench Z 100 and
                        // pointer Z 104 give 4 / 102 * 100 ≈ 3.92%, inside the 8% limit. A bench
                        // and pointer both at Z 0 give 0/0, NaN, and then the 8% check below
                        // fails.
                        double _diff = (Math.Abs(_BZ - mousePointerPosZ) / ((Math.Abs(_BZ) + Math.Abs(mousePointerPosZ)) / 2)) * 100;
                        differenceBenchTransverseZ.Add(_diff);
                    }

                    for (int i = 0; i < Bench_StartX.Count; i++)
                    {
                        double _diffX = (Math.Abs(Bench_StartX[i] - mousePointerPosX) / ((Math.Abs(Bench_StartX[i]) + Math.Abs(mousePointerPosX)) / 2)) * 100;
                        differencePointXsPerpX.Add(_diffX);
                        double less = (Math.Abs((Bench_StartX[i]) - mousePointerPosX));
                        double more = (Math.Abs((Bench_StartX[i]) - (Bench_EndX[i])));
                        var differenceBetweenBenchOrientations = (Math.Abs(more - less) / ((more + less) / 2)) * 100;
                        deltaXs_Little.Add(differenceBetweenBenchOrientations);
                    }



                    // Picks the bench closest in relative Z; on a tie IndexOf returns the first
                    // one. Min throws on an empty BenchZ, and the start and end X lists must have
                    // an entry at the same index.
                    int indexB = differenceBenchTransverseZ.IndexOf(differenceBenchTransverseZ.Min());
                    var smallest_BenchTransverseZ = BenchZ.ElementAt(indexB);
                    var smallest_BenchPerpSX = Bench_StartX.ElementAt(indexB);
                    var smallest_BenchPerpEX = Bench_EndX.ElementAt(indexB);


                    double pX = 0;
                    double pY = 0;
                    double pZ = 0;
                    int perpBenchHash = -1;
                    // Maps the chosen bench's start and end X, at the bench Z, to global points on
                    // the slice; the hash output is overwritten by the second call.
                    GetSliceRegionCoordsFromXZ(sectionItem, smallest_BenchPerpSX, smallest_BenchTransverseZ, ref pX, ref pY, ref pZ, ref perpBenchHash);

                    double perpX2 = 0;
                    double perpY2 = 0;
                    double perpZ2 = 0;
                    GetSliceRegionCoordsFromXZ(sectionItem, smallest_BenchPerpEX, smallest_BenchTransverseZ, ref perpX2, ref perpY2, ref perpZ2, ref perpBenchHash);

                    double distance_AB = 0;
                    // distance_AB is the bench length from start to end; distance_AC below is the
                    // pointer's distance to the bench end.
                    DistanceBetweenTwoPoints(sectionItem, pX, pY, pZ, perpX2, perpY2, perpZ2, ref distance_AB);
                  
                    double distance_AC = 0;
                    DistanceBetweenTwoPoints(sectionItem, mousePointerPosX, mousePointerPosY, mousePointerPosZ, perpX2, perpY2, perpZ2, ref distance_AC);
               
                    // e.g. a bench 50 long with the pointer 0.8 from its end gives 1.6%, so the
                    // point snaps to the end. A zero bench length gives infinity or NaN here, and
                    // neither passes the 2% test.
                    double perpVal = (distance_AC / distance_AB) * 100;
                    bool isOnBoundary = false;
                    // Only this branch sets valid, so a pointer more than 8% away in Z from every
                    // bench records nothing.
                    if (differenceBenchTransverseZ.ElementAt(indexB) <= lowTransVal) // Check the low part
                    {
                        if (perpVal <= lowPerpVal)
                        {
                            isOnBoundary = true;
                        }

                        double staple_pX = 0;
                        double staple_pY = 0;
                        double staple_pZ = 0;
                        // On the boundary the stored point is the bench end point itself, not the
                        // pointer.
                        if (isOnBoundary)
                        {
                            selected_BX = perpX2;
                            selected_BYM = perpY2;
                            selected_BZ = perpZ2;
                        }
                        else
                        {
                            double gx = 0;
                            double gy = 0;
                            double gz = 0;
                            int gh = -1;

                            // Only gz is used: the slice height at the pointer's X and the bench
                            // Z; gx, gy and gh are discarded.
                            GetSliceRegionCoordsFromXZ(sectionItem, mousePointerPosX, smallest_BenchTransverseZ, ref gx, ref gy, ref gz, ref gh);

                            staple_pX = mousePointerPosX;
                            staple_pY = mousePointerPosY;
                            staple_pZ = gz;

                            selected_BX = mousePointerPosX;
                            selected_BZ = staple_pZ;
                            selected_BYM = mousePointerPosY;
                        }
                        valid = true;
                    }
                    if (valid)
                    {
                        // Hide before draw keeps one unconfirmed marker on screen; the marker sits
                        // at the pointer X/Y but at the bench Z, not at the stored coordinates.
                        occP.myOCCViewer.View.HideUnconfirmedWaterPoint();
                    occP.myOCCViewer.View.DrawUnconfirmedWaterPoint(mousePointerPosX, mousePointerPosY, smallest_BenchTransverseZ, (IntPtr)sectionItem.tag);
                
                        // The boundary marker is cleared on every move and redrawn only while the
                        // pointer is snapped.
                        occP.myOCCViewer.View.HideUnconfirmedWaterBoundaryPoint();
                        if (isOnBoundary)
                        {

                            occP.myOCCViewer.View.DrawUnconfirmedWaterBoundaryPoint(selected_BX, selected_BYM, selected_BZ, (IntPtr)sectionItem.tag);
                        }
                    // Stores the selected coordinates with indexB as the bench index; the flag
                    // below tells callers a point is waiting to be confirmed.
                    sectionItem.Properties.WaterDrawerPoints.AddUnconfirmedValidPoint(selected_BX, selected_BYM, selected_BZ, isOnBoundary, indexB, false);
                        sectionItem.Properties.WaterDrawerPoints.UconfirmedValidPointAdded = true;
                    }
                    else
                    {
                        // Clearing the flag means a stale unconfirmed point from an earlier move
                        // is not treated as current.
                        sectionItem.Properties.WaterDrawerPoints.UconfirmedValidPointAdded = false;
                    }

                }
            }
        }

        /// <summary>
        /// Asks the section view for the distance and takes the first result; if the view returns
        /// nothing, distance keeps the caller's value, which is 0 at both call sites.
        /// </summary>
        public void DistanceBetweenTwoPoints(SectionItem thisItem, double p1_X, double p1_Y, double p1_Z, double p2_X, double p2_Y, double p2_Z, ref double distance)
        {
            var intList = new List<double>();
            thisItem.View.DistanceBetweenTwoPoints(p1_X, p1_Y, p1_Z, p2_X, p2_Y, p2_Z, intList);
            if (intList.Count > 0)
            {
                distance = intList[0];
            }
        }

        /// <summary>
        /// Builds a throwaway WatertableGenerator for the section on each call; outputs keep the
        /// caller's values when the view returns no point.
        /// </summary>
        public void GetSliceRegionCoordsFromXZ(SectionItem aSectionItem, double X, double Z, ref double globalX, ref double globalY, ref double globalZ, ref int pointHashCode)
        {
            WatertableGenerator wg = new WatertableGenerator(aSectionItem);
            wg.GetGlobalCoordsFromXZ(X, Z, ref globalX, ref globalY, ref globalZ, ref pointHashCode);
        }

        /// <summary>
        /// Reads the picked point under screen position (myXmax, myYmax) and publishes it. The hit
        /// result is not looked at, so on a miss x, y and z stay 0.0 and are published as such.
        /// </summary>
        public void UpdateHoveredObjectXYZ(SelectionViewModel thisItem, int myXmax, int myYmax)
        {
            var sectionItem = thisItem.LastSelectedSectionItem;
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;
            if (sectionItem.GetType().Equals(typeof(SectionItem)))
            {

                GetPickedPointXYZ(thisItem, myXmax, myYmax, ref x, ref y, ref z);
                UpdateXYZ(thisItem, x, y, z);
            }
        }
        /// <summary>
        /// Moves the crest selector to the pointer, but only when the crest selector is on and the
        /// view reports a hit.
        /// </summary>
        public void UpdateCrestSelector(SelectionViewModel thisItem, int myXmax, int myYmax)
        {
            var sectionItem = thisItem.LastSelectedSectionItem;
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;
            if (sectionItem.GetType().Equals(typeof(SectionItem)))
            {
                if (sectionItem.IsCrestSelectorEnabled == true)
                {
                    if (GetPointerXYZ(thisItem, myXmax, myYmax, ref x, ref y, ref z) == 1)
                    {
                        UpdateXYZ(thisItem, x, y, z);
                        // Only the global X drives the crest selector position; Y and Z are just
                        // shown.
                        sectionItem.Properties.CrestSelectorPosition.Value = x;
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors one position into the viewer's raw pointer fields, which UpdateWaterTable reads,
        /// and into the bindable AVM.MousePointer values. The text uses double.ToString with the
        /// current culture.
        /// </summary>
        public void UpdateXYZ(SelectionViewModel thisItem, double xP, double yP, double zP)
        {
            var occP = thisItem.LastSelectedProject;
            if (occP != null)
            {
                occP.myOCCViewer.MousePointerPosX = xP;
                occP.myOCCViewer.MousePointerPosY = yP;
                occP.myOCCViewer.MousePointerPosZ = zP;
                occP.myOCCViewer.AVM.MousePointer.GlobalX = xP;
                occP.myOCCViewer.AVM.MousePointer.GlobalY = yP;
                occP.myOCCViewer.AVM.MousePointer.GlobalZ = zP;
                occP.myOCCViewer.AVM.MousePointer.GlobalXYZ = "X: " + xP.ToString() + " Y: " + yP.ToString() + " Z: " + zP.ToString();
            }
        }

        /// <summary>
        /// Queries occP.View, whereas GetPickedPointXYZ queries occP.myOCCViewer.View. Returns 1 on
        /// a hit and 0 on a miss or with no project; on 0 the ref outputs are left untouched.
        /// </summary>
        public int GetPointerXYZ(SelectionViewModel thisItem, int X, int Y, ref double xP, ref double yP, ref double zP)
        {
            var occP = thisItem.LastSelectedProject;
            int ret = 0;
            if (occP != null)
            {
                List<IntPtr> outputArrayXYZ = new List<IntPtr>();
                List<IntPtr> outputBoolXYZ = new List<IntPtr>();
                occP.View.GetPointerXYZ(X, Y, outputArrayXYZ, outputBoolXYZ);
                if (outputBoolXYZ.Count > 0 && outputArrayXYZ.Count > 0)
                {
                    // The first flag entry equal to 1 marks a hit. The coordinate list then holds
                    // six entries: integer and thousandths pairs for X, then Y, then Z.
                    if (outputBoolXYZ.ElementAt(0).ToInt32() == 1)
                    {
                        xP = convertToDouble(outputArrayXYZ[0].ToInt64(), outputArrayXYZ[1].ToInt32());
                        yP = convertToDouble(outputArrayXYZ[2].ToInt64(), outputArrayXYZ[3].ToInt32());
                        zP = convertToDouble(outputArrayXYZ[4].ToInt64(), outputArrayXYZ[5].ToInt32());

                        ret = 1;
                    }
                }
                outputArrayXYZ = null;
            }
            return ret;
        }

        /// <summary>
        /// Same unpacking as GetPointerXYZ, but for the point picked in the viewer's own view.
        /// </summary>
        public int GetPickedPointXYZ(SelectionViewModel thisItem, int X, int Y, ref double xP, ref double yP, ref double zP)
        {
            var occP = thisItem.LastSelectedProject;
            int ret = 0;
            if (occP != null)
            {
                List<IntPtr> outputArrayXYZ = new List<IntPtr>();
                List<IntPtr> outputBoolXYZ = new List<IntPtr>();
                occP.myOCCViewer.View.GetPickedPointXYZ(X, Y, outputArrayXYZ, outputBoolXYZ);
                if (outputBoolXYZ.Count > 0 && outputArrayXYZ.Count > 0)
                {
                    if (outputBoolXYZ.ElementAt(0).ToInt32() == 1)
                    {
                        xP = convertToDouble(outputArrayXYZ[0].ToInt64(), outputArrayXYZ[1].ToInt32());
                        yP = convertToDouble(outputArrayXYZ[2].ToInt64(), outputArrayXYZ[3].ToInt32());
                        zP = convertToDouble(outputArrayXYZ[4].ToInt64(), outputArrayXYZ[5].ToInt32());
                        ret = 1;
                    }
                }
                outputArrayXYZ = null;
            }
            return ret;
        }

        /// <summary>
        /// Adds the fraction as thousandths, e.g. (12, 345) gives 12.345. The fraction carries its
        /// own sign: (-12, -345) gives -12.345 and (-12, 345) gives -11.655.
        /// </summary>
        protected double convertToDouble(Int64 intPrt, Int32 fracPrt)
        {
            double n = 3;
            return ((double)(intPrt + ((double)((double)fracPrt / (Math.Pow(10, n))))));
        }
    }

    /// <summary>
    /// Plain bindable record of an index, an X, a Z and a selection flag; each setter notifies only
    /// on change.
    /// </summary>
    public class WatertableNew : BaseViewModel
    {
        int _Index;
        double _Z;
        double _X;
        bool _IsSelected;
        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                _Index = value;
                this.RaisePropertyChanged("Index");
            }
        }
        public double Z
        {
            get { return _Z; }
            set
            {
                if (_Z == value)
                    return;
                _Z = value;
                this.RaisePropertyChanged("Z");
            }
        }

        public double X
        {
            get { return _X; }
            set
            {
                if (_X == value)
                    return;
                _X = value;
                this.RaisePropertyChanged("X");
            }
        }
        /// <summary>
        /// Goes through the Index property, so PropertyChanged fires only when the index differs.
        /// </summary>
        public void SetIndex(int anIndex)
        {
            Index = anIndex;
        }
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value)
                    return;
                _IsSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }
        public WatertableNew()
        {

        }
    }
    public partial class WatertableGenerator : BaseViewModel
    {
        /// <summary>
        /// Builds and maintains the water table of one section item. Its methods read and write
        /// that item's WaterDrawerPoints, GroundWater and native view.
        /// </summary>
        SectionItem _SliceItem;
        /// <summary>
        /// The default is Double.Epsilon, the smallest positive double, the same marker
        /// WatertableGlobalPoint uses for an X with no entry.
        /// </summary>
        double _NoEntryVal = Double.Epsilon;

        bool _Status;
        public double NoEntryVal
        {
            get { return _NoEntryVal; }
            set
            {
                if (_NoEntryVal == value)
                    return;
                _NoEntryVal = value;
                this.RaisePropertyChanged("NoEntryVal");
            }
        }
        public SectionItem SliceItem
        {
            get { return _SliceItem; }
            set
            {
                if (Equals(_SliceItem, value))
                    return;
                _SliceItem = value;
                this.RaisePropertyChanged("SliceItem");
            }
        }
        public WatertableGenerator(SectionItem slice)
        {
            SliceItem = slice;
        }

        public bool Status
        {
            get { return _Status; }
            set
            {
                if (_Status == value)
                    return;
                _Status = value;
                this.RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        /// Tears down water drawing when the drawer is on: it hides every drawn point, line and
        /// marker, flips the tool flags back and empties the confirmed points, unconfirmed points
        /// and GroundWater. It does nothing when IsDrawerEnabled is false.
        /// </summary>
        public void CancelWaterDrawing(bool IsDrawerEnabled, bool removeFromOCAF)
        {
            if (IsDrawerEnabled)
            {
                SliceItem.View.HideWaterPointsAndLine((IntPtr)SliceItem.tag);
                SliceItem.View.HideUnconfirmedWaterBoundaryPoint();
                SliceItem.View.HideUnconfirmedWaterPoint();
                var wc = SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints;
                if (wc.Count > 0)
                {
                    foreach (var wcP in wc)
                    {
                        // Each point is hidden by its zero-based slot (Index - 1) and its stored
                        // hash; this has to happen before ClearConfirmedPoints, since the hashes
                        // come from that list.
                        SliceItem.View.HideWaterPoint(wcP.Index - 1, (IntPtr)(int)SliceItem.tag, wcP.HashCode);
                    }
                }
                SliceItem.IsWaterDrawerButtonEnabled = true;
                SliceItem.IsWaterDrawerEnabled = false;
                SliceItem.Properties.WaterDrawerPoints.ClearUnconfirmedPoints();
                SliceItem.Properties.WaterDrawerPoints.ClearConfirmedPoints();
                SliceItem.Properties.GroundWater.Clear();
                if (removeFromOCAF)
                {
                    // When asked, the native side is also told to forget the section's water
                    // points; this step runs after the local lists are already empty.
                    SliceItem.View.ForgetWaterPoints((int)SliceItem.tag);
                }

            }
        }

        /// <summary>
        /// Hides the drawing of the project's currently selected section, reached through
        /// SliceItem.Project, rather than SliceItem itself, except for the boundary marker. The
        /// point lists and GroundWater are kept.
        /// </summary>
        public void HideWaterDrawing()
        {
          
                SliceItem.View.HideWaterPointsAndLine((IntPtr)SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.tag);
                SliceItem.View.HideUnconfirmedWaterBoundaryPoint();
                SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.View.HideUnconfirmedWaterPoint();
                var wc = SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.Properties.WaterDrawerPoints.confirmedValidPoints;
                if (wc.Count > 0)
                {
                    foreach (var wcP in wc)
                    {
                        SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.View.HideWaterPoint(wcP.Index - 1, (IntPtr)(int)SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.tag, wcP.HashCode);
                    }
                }
                SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.IsWaterDrawerButtonEnabled = true; 
                SliceItem.Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.IsWaterDrawerEnabled = false;
           
        }


        /// <summary>
        /// Rebuilds GroundWater rows and the drawn water line from the confirmed points, once they
        /// pass IsValidForDrawing. Status records whether they passed.
        /// </summary>
        public void GenerateWaterTable()
        {
            var wc = SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints;
            // The ref call replaces wc with the list ordered by local X, so rows and line both
            // follow that order.
            bool status = IsValidForDrawing(ref wc);
            Status = status;
            if (status)
            {

                List<IntPtr> waterPointsIndex = new List<IntPtr>();
                List<IntPtr> waterPointsHashCode = new List<IntPtr>();
                List<double> waterPointsXs = new List<double>();
                List<double> waterPointsYs = new List<double>();
                List<double> waterPointsZs = new List<double>();
                var groundwaterWatertable = new ObservableCollection<WatertableGlobalPoint>();

                // Cleared only on a valid set; an invalid set leaves the previous rows as they
                // were.
                SliceItem.Properties.GroundWater.Clear();   // Clears Watertable..... observable

                foreach (WaterDrawerPoint wd in wc)
                {
                    
                    WatertableGlobalPoint watertableGlobalPoint = new WatertableGlobalPoint(SliceItem);
                    watertableGlobalPoint.AddedByUser = false;
                    watertableGlobalPoint.Index = wd.Index;
                    watertableGlobalPoint.Z = wd.Z;
                    watertableGlobalPoint.X = wd.X;

                    // SlopeSide mirrors the local X, e.g. X_local 5 is shown as -5 when SlopeSide
                    // is true; Z_local is never mirrored.
                    int val = 1;
                    if (SliceItem.Properties.SlopeSide == true)
                    {
                        val = -1;
                    }
                    watertableGlobalPoint.X_loc = wd.X_local * val;
                    watertableGlobalPoint.Z_loc = wd.Z_local;

                    SliceItem.Properties.GroundWater.Add(watertableGlobalPoint);
                }
                

                // Empty points still got table rows above but are left out of the line; the index
                // and hash lists stay aligned with the coordinate lists.
                foreach (WaterDrawerPoint wd in wc)
                {
                    if (!wd.IsEmpty)
                    {
                        waterPointsIndex.Add((IntPtr)wd.Index);
                        waterPointsHashCode.Add((IntPtr)wd.HashCode);
                        waterPointsXs.Add(wd.X);
                        waterPointsYs.Add(wd.Y);
                        waterPointsZs.Add(wd.Z);
                    }
                }
                SliceItem.View.DrawWaterLine(waterPointsXs, waterPointsYs, waterPointsZs, waterPointsIndex, waterPointsHashCode, (IntPtr)SliceItem.tag);
                
                foreach(WatertableGlobalPoint item in SliceItem.Properties.GroundWater)   // So row selection will be ignored
                {
                    item.AddedByUser = true;
                }
            }
        }
        /// <summary>
        /// Asks the section view for the global point at slice position (x, z) and unpacks the same
        /// six-entry integer and thousandths layout. Each output keeps the caller's value when its
        /// result list is empty.
        /// </summary>
        public void GetGlobalCoordsFromXZ(double x, double z, ref double globalX, ref double globalY, ref double globalZ, ref int pointHashCode)
        {
            List<IntPtr> result_hash = new List<IntPtr>();
            List<IntPtr> result_xyz = new List<IntPtr>();
            SliceItem.View.GetWaterPointXYZFromXZ(x, z, result_xyz, result_hash, (int)SliceItem.tag);
            if (result_xyz.Count > 0)
            {
                globalX = convertToDouble(result_xyz[0].ToInt64(), result_xyz[1].ToInt32());
                globalY = convertToDouble(result_xyz[2].ToInt64(), result_xyz[3].ToInt32());
                globalZ = convertToDouble(result_xyz[4].ToInt64(), result_xyz[5].ToInt32());
            }

            if (result_hash.Count > 0)
            {
                pointHashCode = result_hash[0].ToInt32();
            }

        }
        /// <summary>
        /// Strictly below: z equal to boundaryZ returns false.
        /// </summary>
        public bool IsWithinZBoundary(double z, double boundaryZ)
        {
            bool res = false;
            if (z < boundaryZ)
            {
                res = true;
            }
            return res;
        }
        /// <summary>
        /// True as soon as any confirmed point lies on the boundary; false for an empty list.
        /// </summary>
        public bool IsBoundaryPointAdded()
        {
            bool res = false;
            var wc = SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints;
            foreach (WaterDrawerPoint wcp in wc)
            {
                if (wcp.IsOnBoundary)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Orders the points along the section, as OrderPointsByLocalX does, and replaces the
        /// caller's list with the ordered one. A water line needs at least two drawable points,
        /// one of them on the boundary.
        /// </summary>
        public bool IsValidForDrawing(ref List<WaterDrawerPoint> validPoints)
        {
            SliceItem.Properties.WaterDrawerPoints.OrderPointsByLocalX(ref validPoints);
            // e.g. three points with one empty and one on the boundary: two drawable points and a
            // boundary point, so the set is valid; with two empty it is not.
            return validPoints.Count(p => !p.IsEmpty) > 1 && validPoints.Any(p => p.IsOnBoundary);
        }
        /// <summary>
        /// Draws every confirmed point and stores the hash the view returns in it, which
        /// HideWaterPoint later needs. The view must return at least one hash per draw, since entry
        /// 0 is read unchecked.
        /// </summary>
        public void DrawNewPoints()
        {
            var wc = SliceItem.Properties.WaterDrawerPoints.confirmedValidPoints;
            SliceItem.View.HideUnconfirmedWaterPoint();
            if (wc.Count > 0)
            {
                foreach (var wcP in wc)
                {
                    List<IntPtr> result_hash = new List<IntPtr>();
                    SliceItem.View.DrawConfirmedWaterPoint(wcP.X, wcP.Y, wcP.Z, (IntPtr)(int)SliceItem.tag, result_hash);
                    wcP.HashCode = (int)result_hash[0];
                }
            }
        }
        public double convertToDouble(Int64 intPrt, Int32 fracPrt)
        {
            double n = 3;
            return ((double)(intPrt + ((double)((double)fracPrt / (Math.Pow(10, n))))));
        }
    }

    /// <summary>
    /// One editable row of the GroundWater table. Editing its X text or calling
    /// UpdateWaterDrawerPoint pushes the change back into the section's confirmed water points.
    /// </summary>
    public class WatertableGlobalPoint : BaseViewModel
    {
        /// <summary>
        /// Double.Epsilon is the marker written to X when its text is cleared.
        /// </summary>
        double _NO_ENTRY_VALUE = Double.Epsilon;
        public double NO_ENTRY_VALUE
        {
            get { return _NO_ENTRY_VALUE; }
            set
            {
                if (_NO_ENTRY_VALUE == value)
                    return;
                _NO_ENTRY_VALUE = value;
                this.RaisePropertyChanged("NO_ENTRY_VALUE");
            }
        }
        SectionItem _SliceItem;
        public SectionItem SliceItem
        {
            get { return _SliceItem; }
            set
            {
                if (Equals(_SliceItem, value))
                    return;
                _SliceItem = value;
                this.RaisePropertyChanged("SliceItem");
            }
        }
        bool _AddedByUser;
        int _Index;
        double _Z;
        /// <summary>
        /// Starts at the same Double.Epsilon marker, so a new row reads as having no X until one is
        /// set.
        /// </summary>
        public double _X = Double.Epsilon;

        double _X_loc;
        double _Z_loc;

        string _X_StringValue = "";
        public WatertableGlobalPoint(SectionItem slice)
        {
            SliceItem = slice;
        }
        public bool AddedByUser
        {
            get { return _AddedByUser; }
            set
            {
                if (_AddedByUser == value)
                    return;
                _AddedByUser = value;
                this.RaisePropertyChanged("AddedByUser");
            }
        }

        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                _Index = value;
                this.RaisePropertyChanged("Index");
            }
        }
        public double Z
        {
            get { return _Z; }
            set
            {
                if (_Z == value)
                    return;
                _Z = value;
                this.RaisePropertyChanged("Z");
            }
        }

        public double X
        {
            get { return _X; }
            set
            {
                if (_X == value)
                    return;
                _X = value;
                this.RaisePropertyChanged("X");
            }
        }
        /// <summary>
        /// Backing text for X_String; it notifies under both names so bindings on either refresh.
        /// </summary>
        private string _X_String
        {
            get { return _X_StringValue; }
            set
            {
                if (_X_StringValue == value)
                    return;

                _X_StringValue = value;
                this.RaisePropertyChanged("X_String");
                this.RaisePropertyChanged("_X_String");
            }
        }
        /// <summary>
        /// Setting the text also sets X: an empty string stores NO_ENTRY_VALUE, and any other text
        /// is parsed. Setting X directly does not update this text.
        /// </summary>
        public string X_String
        {
            get
            {
                return _X_String;
            }
            set
            {
                if (X_String == value)
                    return;

                _X_String = value;
                double parsed = NO_ENTRY_VALUE;
                if (value != "")
                {
                    // TryParse leaves 0 on failure, so text such as "abc", or null, sets X to 0
                    // rather than to the no-entry marker.
                    Double.TryParse(value, out parsed);
                    this.X = parsed;
                }
                else if (value == "")
                {
                    X = NO_ENTRY_VALUE;
                }
                this.RaisePropertyChanged("X_String");
            }
        }
        public double X_loc
        {
            get { return _X_loc; }
            set
            {
                if (_X_loc == value)
                    return;
                _X_loc = value;
                this.RaisePropertyChanged("X_loc");
            }
        }
        public double Z_loc
        {
            get { return _Z_loc; }
            set
            {
                if (_Z_loc == value)
                    return;
                _Z_loc = value;
                this.RaisePropertyChanged("Z_loc");
            }
        }
        /// <summary>
        /// Moves the confirmed point whose Index matches this row to newX at this row's Z, then
        /// redraws all points and regenerates the table. When no point matches, it adds a new
        /// confirmed point instead.
        /// </summary>
        public void UpdateWaterDrawerPoint(double newX)
        {
            //new X updates...
            var wc = SliceItem.Properties.WaterDrawerPoints;
            int loc = 0;
            bool isConcretePoint = false;
            foreach (var ww in wc.confirmedValidPoints)
            {
                if (ww.Index == Index)
                {
                    // The whole line and every point are hidden first, because all of them are
                    // redrawn with fresh hashes below.
                    SliceItem.View.HideWaterPointsAndLine((IntPtr)(long)SliceItem.tag);
                    // Hide points if any
                    foreach (var wwd in wc.confirmedValidPoints)
                    {
                        SliceItem.View.HideWaterPoint(wwd.Index - 1, (IntPtr)(int)SliceItem.tag, wwd.HashCode);
                    }

                    // Get GP
                    WatertableGenerator wg = new WatertableGenerator(SliceItem);
                    double globalX = 0;
                    double globalY = 0;
                    double globalZ = 0;
                    int pointHashCode = 0;
                    // Recomputes the global point at the new X and the row's Z; its hash replaces
                    // the old one, and outputs stay 0 if the view returns nothing.
                    wg.GetGlobalCoordsFromXZ(newX, Z, ref globalX, ref globalY, ref globalZ, ref pointHashCode);

                    ww.HashCode = pointHashCode;
                    ww.X = globalX;
                    ww.Y = globalY;
                    ww.Z = globalZ;

                    //Redraw waterdrawer points.
                    foreach (var points in wc.confirmedValidPoints)
                    {
                        // Each redraw returns a new hash that later hide calls need, so all points
                        // are updated, not only the moved one.
                        List<IntPtr> result_hash = new List<IntPtr>();
                        SliceItem.View.DrawConfirmedWaterPoint(points.X, points.Y, points.Z, (IntPtr)(int)SliceItem.tag, result_hash);
                        points.HashCode = result_hash[0].ToInt32();
                    }

                    // When the set is valid this clears and refills GroundWater with new row
                    // objects, so this row may no longer be in the table afterwards.
                    wg.GenerateWaterTable();
                    isConcretePoint = true;
                    break;
                }
                loc++;
            }

            // Create and add point, if not added...
            if (!isConcretePoint)
            {
                // Built from newX, the row's Z and its Index. Nothing is drawn here, and whether
                // the add succeeded is not used.
                WaterDrawerPoint wdp = new WaterDrawerPoint(newX, 0, Z, false, Index, true);
                bool _success = false;
                SliceItem.Properties.WaterDrawerPoints.AddConfirmedValidPoint(wdp, ref _success);
            }
        }
        protected double convertToDouble(Int64 intPrt, Int32 fracPrt)
        {
            double n = 3;
            return ((double)(intPrt + ((double)((double)fracPrt / (Math.Pow(10, n))))));
        }

        /// <summary>
        /// Finds the first confirmed point whose BenchLineIndex, not Index, equals this row's
        /// Index. It removes it only when removeFlag is set and a match exists, and hides and
        /// redraws nothing.
        /// </summary>
        public void RemoveWaterDrawerPoint(double newX, bool removeFlag)
        {
            var wc = SliceItem.Properties.WaterDrawerPoints;

            int loc = -1;
            int loc1 = 0;
            foreach (var ww in wc.confirmedValidPoints)
            {
                if (ww.BenchLineIndex == Index)
                {
                    loc = loc1;
                    break;
                }
                loc1++;
            }

            if (removeFlag && loc >= 0)
            {
                wc.confirmedValidPoints.RemoveAt(loc);
            }
        }
        /// <summary>
        /// Goes through Index, so it notifies only on an actual change.
        /// </summary>
        public void SetIndex(int anIndex)
        {
            Index = anIndex;
        }
    }
}
