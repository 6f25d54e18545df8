/*
 * Holds one slice of the model in the explorer tree and keeps its check boxes and selector toggles
 * in step with what the 3D viewer shows. Each constructor attaches a properties object, slice
 * settings and simulation input that all receive this item as owner. Ticking or unticking the
 * slice, or having a layer do it, goes through SetIsChecked, which shows or hides bench lines, the
 * slope region, the piezometric line and the drawn water points, and cascades the state to the
 * child SectionPart items. The selector toggle highlights the checked parts and tells the viewer
 * whether a selection remains. The last methods turn integer pairs read from the geometry document
 * into doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObleNor.ViewModel.Application.Explorer
{
    /// <summary>
    /// A SectionItem is a subclass of OCCTItem. It provides the required information of a "slice" for optimal slope design simulation. 
    /// It contains a List of SectionParts - multimaterial slices.  
    /// </summary> 
    public class SectionItem : OCCTItem
    {
        /// <summary>
        /// Tool toggles start off and their buttons start enabled; each toggle setter below keeps
        /// its button flag as the inverse of the toggle.
        /// </summary>
        private bool? _IsCrestSelectorEnabled = false;
        private bool? _IsWaterDrawerEnabled = false;
        private bool _IsWaterDrawerButtonEnabled = true;
        private bool _IsWaterDeleteButtonEnabled= true;
        private bool _IsCrestSelectorButtonEnabled = true;

        /// <summary>
        /// Parameterless form: unlike the named constructor it neither logs nor sets ObjectType, so
        /// ObjectType keeps whatever the base constructor leaves.
        /// </summary>
        public SectionItem() : base()
        {
            Properties = new SectionItemProperties(this);
            SliceSettings = new Settings.SliceSettings(this);
            SimulationInput = new SimulationInputModel(this);
        }

        /// <summary>
        /// The owner objects are built after the base constructor has stored the name, project,
        /// proxy and tag, so they can read them from this item.
        /// </summary>
        public SectionItem(string name, Project project, OCCTProxy proxy, double tag) : base(name, project, proxy, tag)
        {
            log.Info("Added: " + ToString());
            Properties = new SectionItemProperties(this);
            ObjectType = ObjectType.SectionItem;
            SliceSettings = new Settings.SliceSettings(this);
            SimulationInput = new SimulationInputModel(this);
        }

        private SectionItemProperties _properties;
        /// <summary>
        /// /// <summary>
        /// Stores the SectionItemProperties object. 
        /// </summary>
        /// <returns>SectionItemProperties object.</returns>
        /// </summary>
        public SectionItemProperties Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                // Assigning an equal object is ignored, so bindings hear about a change only when
                // the reference or value actually differs.
                if (object.Equals(_properties, value))
                {
                    return;
                }

                _properties = value;
                RaisePropertyChanged("Properties");
            }
        }

        private Settings.SliceSettings _SliceSettings;
        /// <summary>
        /// Stores the SliceSettings object. 
        /// </summary>
        /// <returns>SliceSettings object.</returns>
        public Settings.SliceSettings SliceSettings
        {
            get
            {
                return _SliceSettings;
            }
            set
            {
                // Same guard as Properties: no notification when the value is unchanged.
                if (object.Equals(_SliceSettings, value))
                {
                    return;
                }

                _SliceSettings = value;
                RaisePropertyChanged("SliceSettings");
            }
        }

        private SimulationInputModel _SimulationInput;
        /// <summary>
        /// /// <summary>
        /// Stores the SimulationInput object. 
        /// </summary>
        /// <returns>SimulationInput.</returns>
        /// </summary>
        public SimulationInputModel SimulationInput
        {
            get
            {
                return _SimulationInput;
            }
            set
            {
                // Same guard as Properties: no notification when the value is unchanged.
                if (object.Equals(_SimulationInput, value))
                {
                    return;
                }

                _SimulationInput = value;
                RaisePropertyChanged("SimulationInput");
            }
        }

        private SimulationSliceViewModel _SimulationVM;
        /// <summary>
        /// /// <summary>
        /// Stores the SimulationVM object. 
        /// </summary>
        /// <returns>SimulationVM.</returns>
        /// </summary>
        public SimulationSliceViewModel SimulationVM
        {
            get
            {
                return _SimulationVM;
            }
            set
            {
                // Same guard as Properties: no notification when the value is unchanged.
                if (object.Equals(_SimulationVM, value))
                {
                    return;
                }

                _SimulationVM = value;
                RaisePropertyChanged("SimulationVM");
            }
        }

      

        /// <summary>
        /// /// <summary>
        /// Stores value IsCreSelectorEnabled
        /// </summary>
        /// returns the value of IsCreSelectorEnabled
        /// </summary>
        public bool? IsCrestSelectorEnabled
        {
            get
            {
                return _IsCrestSelectorEnabled;
            }
            set
            {
                // An unchanged value returns before any notification, so the button flag is only
                // recomputed on a real change.
                if (_IsCrestSelectorEnabled == value)
                {
                    return;
                }
                _IsCrestSelectorEnabled = value;
                RaisePropertyChanged("IsCrestSelectorEnabled");
                // The button is disabled while the crest selector is on: true gives a disabled
                // button, false an enabled one.
                IsCrestSelectorButtonEnabled = !value.Value;
               
            }
        }

        /// <summary>
        /// /// <summary>
        /// Stores value IsWaterDrawerEnabled
        /// </summary>
        /// returns the value of IsWaterDrawerEnabled
        /// </summary>
        public bool? IsWaterDrawerEnabled
        {
            get
            {
                return _IsWaterDrawerEnabled;
            }
            set
            {
                // An unchanged value returns before any notification or button update.
                if (_IsWaterDrawerEnabled == value)
                {
                    return;
                }
                _IsWaterDrawerEnabled = value;
                RaisePropertyChanged("IsWaterDrawerEnabled");
                // The draw button mirrors the toggle inversely, as for the crest selector.
                IsWaterDrawerButtonEnabled = !value.Value;

            }
        }

        /// <summary>
        /// /// <summary>
        /// Stores value value IsWaterDrawerButtonEnabled
        /// </summary>
        /// returns the value of IsWaterDrawerButtonEnabled
        /// </summary>
        public bool IsWaterDrawerButtonEnabled
        {
            get
            {
                return _IsWaterDrawerButtonEnabled;
            }
            set
            {
                if (_IsWaterDrawerButtonEnabled == value)
                {
                    return;
                }

                _IsWaterDrawerButtonEnabled = value;
                RaisePropertyChanged("IsWaterDrawerButtonEnabled");
            }
        }

        /// <summary>
        /// /// <summary>
        /// Stores value IsWaterDeleteButtonEnabled
        /// </summary>
        /// returns the value of IsWaterDeleteButtonEnabled
        /// </summary>
        public bool IsWaterDeleteButtonEnabled
        {
            get
            {
                return _IsWaterDeleteButtonEnabled;
            }
            set
            {
                if (_IsWaterDeleteButtonEnabled == value)
                {
                    return;
                }

                _IsWaterDeleteButtonEnabled = value;
                RaisePropertyChanged("IsWaterDeleteButtonEnabled");
            }
        }

        /// <summary>
        /// /// <summary>
        /// Stores value IsCrestSelectorButtonEnabled
        /// </summary>
        /// returns the value of IsCrestSelectorButtonEnabled
        /// </summary>
        public bool IsCrestSelectorButtonEnabled
        {
            get
            {
                return _IsCrestSelectorButtonEnabled;
            }
            set
            {
                if (_IsCrestSelectorButtonEnabled == value)
                {
                    return;
                }

                _IsCrestSelectorButtonEnabled = value;
                RaisePropertyChanged("IsCrestSelectorButtonEnabled");
            }
        }

        private SimulationItemViewModel _SimulationContext;
/// <summary>
/// /// <summary>
/// Stores the SimulationContext object (ViewModel) containing additional information about the simulation, including the directory where simulation files are to be saved. 
/// </summary>
/// <returns>SimulationItemViewModel.</returns>
/// </summary>
public SimulationItemViewModel SimulationContext
        {
            get
            {
                return _SimulationContext;
            }
            set
            {
                // Same guard as Properties: no notification when the value is unchanged.
                if (object.Equals(_SimulationContext, value))
                {
                    return;
                }

                _SimulationContext = value;
                RaisePropertyChanged("SimulationContext");
            }
        }
        /// <summary>
        /// Exports the section item as JSON through the 3D viewer. 
        /// </summary>
        public void ExportAsJson()
        {
            // The tag is a double and is truncated to int to identify this slice to the viewer;
            // for example a tag of 4.0 is passed as 4.
            Project.myOCCViewer.ExportAsJSON(this, (int)tag);
        }
        /// <summary>
        /// Defaults to checked, so a new slice starts in the visible state.
        /// </summary>
        private bool? _isChecked = true;
        /// <summary>
        /// /// <summary>
        /// Stores value IsChecked
        /// </summary>
        /// returns the value of IsChecked
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // The setter leaves _isChecked to SetIsChecked, which writes it on each path that
                // changes state; a null value passes through and is still announced even though
                // SetIsChecked ignores it.
                if (_isChecked == value)
                {
                    return;
                }

                SetIsChecked(value);
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// True only while a layer is driving the check; SetIsChecked clears it again on its true
        /// and false paths.
        /// </summary>
        private bool? _IsCheckedFromLayer = false;
        /// <summary>
        /// /// <summary>
        /// Stores value IsChecked
        /// </summary>
        /// returns the value of IsChecked
        /// </summary>
        public bool? IsCheckedFromLayer
        {
            get
            {
                return _IsCheckedFromLayer;
            }
            set
            {
                if (_IsCheckedFromLayer == value)
                {
                    return;
                }

                // SetIsCheckedFromLayer forwards to IsChecked, so a layer change ends in the same
                // display logic as a direct tick.
                SetIsCheckedFromLayer(value);
                RaisePropertyChanged("IsCheckedFromLayer");
            }
        }

        /// <summary>
        /// Compares the new value with the slice's own check state, not with the stored layer flag,
        /// so it returns when the slice already shows that state.
        /// </summary>
        public void SetIsCheckedFromLayer(bool? value)
        {
            if (value==_isChecked)
            {
                return;
            }
            // The layer flag is stored before IsChecked is set because SetIsChecked reads it to
            // pick the layer path.
            _IsCheckedFromLayer = value;
            if (value == true)
            {
                IsChecked = true;
            }
            else
            {
                // Both false and null from a layer end up unchecking the slice.
                IsChecked = false;
            }

        }
        /// <summary>
        /// /// <summary>
        /// Sets the IsChecked field. The IsChecked property maps to a CheckBox on either a section item or a slice item. Given a state of either checked, unchecked, or indeterminant the function relays instructions to display (erase...) BenchLines, CrestPoints, PiezometricLines, and WaterPoints accordingly. 
        /// </summary>
        /// <param name="value">New value to set IsSelected flag.</param>
        /// </summary>
        public void SetIsChecked(bool? value)
        {
            // Null matches neither branch below, so an indeterminate value changes nothing here.
            if (value == _isChecked)
            {
                return;
            }
            if (value == true)
            {
                // A direct tick, not from a layer: check every part and reload crest data, then
                // stop without the redraw work done on the layer path.
                if (IsCheckedFromLayer != true)
                {
                    foreach (SectionPart part in (Items))
                    {
                        part.IsChecked = true;
                    }
                    // The early return has already excluded _isChecked being true, so this reload
                    // runs every time the direct path is taken.
                    if (_isChecked != true)
                    {
                        loadCrestData((int)ObjectType);
                    }
                    _isChecked = true;
                    return;
                }


                // On the layer path the slice becomes the selected section: if another section was
                // selected last it is deselected and this one selected, otherwise the same section
                // is selected again.
                var item = Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem;
                if (item.Name != Name)
                {
                    Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.IsSelected = false;
                    this.IsSelected = true;
                }
                else
                {
                    Project.Explorer.ViewModel.SelectionViewModel.LastSelectedSectionItem.IsSelected = true;
                }

                // Bench lines and slope region are hidden before they are displayed, so they are
                // redrawn and not shown twice.
                if (Properties.DisplayCrestChecked==true)
                {
                    View.HideBenchLines((int)tag);
                    View.HideSliceItemShape((IntPtr)(int)tag, "Slope_region");
                    View.DisplaySlopeRegion((int)tag);
                    View.DisplayBenchLines((int)tag);
                    View.HideSliceItemShape((IntPtr)(int)tag, "Piezometric_line");

                    // Water points drawn earlier are hidden by their index and stored hash, then
                    // the piezometric line is shown and each point redrawn.
                    var confirmedValidDrawnPoints = Properties.WaterDrawerPoints.confirmedValidPoints;
                    if (confirmedValidDrawnPoints.Count>0)
                    {
                        int i = 0;
                        foreach (WaterDrawerPoint confirmedValidDrawnPoint in confirmedValidDrawnPoints)
                        {
                            View.HideWaterPoint(i, (IntPtr)(int)tag, confirmedValidDrawnPoint.HashCode);
                            i++;
                        }

                        View.ShowSliceItemWaterLine((IntPtr)(int)tag, "Piezometric_line");
                        foreach (WaterDrawerPoint confirmedValidDrawnPoint in confirmedValidDrawnPoints)
                        {
                            List<IntPtr> tempArr = new List<IntPtr>();
                            // The viewer fills tempArr with handles for the new point; the first
                            // one becomes its hash, so a later HideWaterPoint call can find the
                            // redrawn point.
                            View.DrawConfirmedWaterPoint(confirmedValidDrawnPoint.X, confirmedValidDrawnPoint.Y, confirmedValidDrawnPoint.Z, (IntPtr)(int)tag, tempArr);
                            confirmedValidDrawnPoint.HashCode = tempArr[0].ToInt32();
                        }
                        // The view is refreshed once, after every point has been redrawn.
                        View.UpdateView();
                    }

                }

                SectionItemProperties properites = Properties;

                // Bench definitions are read into the properties before crest data is loaded.
                Properties.getBenchDefinition(properites);

                // A failure while loading crest data or reading Benches_GlobalZ is logged and
                // swallowed, so the check still completes below.
                try
                {
                    loadCrestData((int)ObjectType);
                    int count_number = (int)Properties.Benches_GlobalZ.Count;

                }
                catch (Exception e)
                {
                    log.Fatal(e);

                }




                // The layer flag is cleared after use, so the next tick from the user takes the
                // direct path.
                _IsCheckedFromLayer = false;
                _isChecked = true;
                // Only parts that are not already checked are set, which avoids triggering their
                // setters again for parts that are already true.
                foreach (SectionPart part in (Items))
                {
                    if (part.IsChecked == false)
                    { part.IsChecked = true; }
                }
                
            }

            else if (value==false)
            {
                // Together with the null test this limits the hiding to a layer flag of exactly
                // false; with a layer flag of true or null the parts keep their state and only the
                // check below decides what is erased.
                if (IsCheckedFromLayer!=true)
                {
                    if (IsCheckedFromLayer!=null)
                    {
                        View.HideBenchLines((int)tag);
                        View.HideSliceItemShape((IntPtr)(int)tag, "Slope_region");
                        View.HideSliceItemShape((IntPtr)(int)tag, "Piezometric_line");


                        // Hides each drawn water point using the same index and hash pairing as
                        // the redraw on the check path.
                        var confirmedValidDrawnPoints = Properties.WaterDrawerPoints.confirmedValidPoints;
                        if (confirmedValidDrawnPoints.Count > 0)
                        {
                            int i = 0;
                            foreach (WaterDrawerPoint confirmedValidDrawnPoint in confirmedValidDrawnPoints)
                            {
                                View.HideWaterPoint(i, (IntPtr)(int)tag, confirmedValidDrawnPoint.HashCode);
                                i++;
                            }
                        }
                        foreach (SectionPart part in (Items))
                        {
                            part.IsChecked = false;
                        }

                    }

                }

             
                // The slice is marked unchecked before the parts are examined, whatever path was
                // taken.
                _isChecked = false;

                bool hasAtLeastOneCheckedPart = false;
                // A single checked part keeps the crest, intersection and water graphics on
                // screen; they are erased only when no part is checked.
                foreach (SectionPart part in (Items))
                {
                    
                    if (part.IsChecked == true)
                    {
                        hasAtLeastOneCheckedPart = true;
                    }
                }
                if (hasAtLeastOneCheckedPart == false)
                {
                    // Crest and intersection points are erased through calls that take no tag,
                    // unlike the slice-specific hides after them.
                    View.EraseCrestPoints();
                    View.EraseIntersectionPoints();
                    View.HideBenchLines((int)tag);
                    View.HideSliceItemShape((IntPtr)(int)tag, "Slope_region");

                    View.HideSliceItemShape((IntPtr)(int)tag, "Piezometric_line");
                    var confirmedValidDrawnPoints = Properties.WaterDrawerPoints.confirmedValidPoints;
                    if (confirmedValidDrawnPoints.Count > 0)
                    {
                        int i = 0;
                        foreach (WaterDrawerPoint confirmedValidDrawnPoint in confirmedValidDrawnPoints)
                        {
                            View.HideWaterPoint(i, (IntPtr)(int)tag, confirmedValidDrawnPoint.HashCode);
                            i++;
                        }
                    }

                }
                // Resets the layer flag so a later direct untick is not treated as coming from a
                // layer.
                _IsCheckedFromLayer = false;
            }

        }

        /// <summary>
        /// Stored and announced only; nothing in this class reads it.
        /// </summary>
        private bool _IsSelectorVisible;
        /// <summary>
        /// /// <summary>
        /// Stores value IsSelectorVisible
        /// </summary>
        /// returns the value of IsSelectorVisible
        /// </summary>
        public bool IsSelectorVisible
        {
            get
            {
                return _IsSelectorVisible;
            }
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
        /// Starts enabled; SetIsSelectorVisible sets it again from whether any part is checked.
        /// </summary>
        private bool _IsSelectorEnabled = true;
        /// <summary>
        /// /// <summary>
        /// Stores value IsSelectorEnabled
        /// </summary>
        /// returns the value of IsSelectorEnabled
        /// </summary>
        public bool IsSelectorEnabled
        {
            get
            {
                return _IsSelectorEnabled;
            }
            set
            {
                if (_IsSelectorEnabled == value)
                {
                    return;
                }

                _IsSelectorEnabled = value;
                RaisePropertyChanged("IsSelectorEnabled");
            }
        }

        /// <summary>
        /// Starts false; SetIsSelectorVisible stores false instead of null, so this field only
        /// holds true or false after a set.
        /// </summary>
        private bool? _IsSelectorChecked = false;
        /// <summary>
        /// /// <summary>
        /// Stores value IsSelectorChecked
        /// </summary>
        /// returns the value of IsSelectorChecked
        /// </summary>
        public bool? IsSelectorChecked
        {
            get
            {
                return _IsSelectorChecked;
            }
            set
            {
                // The setter leaves the field to SetIsSelectorVisible, which normalises null to
                // false.
                if (_IsSelectorChecked == value)
                {
                    return;
                }

                SetIsSelectorVisible(value);
                RaisePropertyChanged("IsSelectorChecked");
            }
        }

        /// <summary>
        /// /// <summary>
        /// Controls selector highlighting behavior (from Project children to SectionItem children) when the selector is turned on/off. Enables the highlight on the ticked layers. 
        /// </summary>
        /// <param name="value">Refers to _IsSelectorEnabled and _IsChecked value.</param>
        /// </summary>
        public void SetIsSelectorVisible(bool? value)
        {
            // Stays false for a null value, which sends the viewer the -1 form of SelectionChanged
            // at the end.
            bool hasCheckedMaterials = false;
            // An unchanged value returns without touching the parts or the viewer.
            if (value == _IsSelectorChecked)
            {
                return;
            }
            if (value != null)
            {
                // Parts are highlighted using the enabled state from before this call, because
                // IsSelectorEnabled is recomputed only after this loop.
                if (IsSelectorEnabled == true)
                {
                    foreach (SectionPart part in (Items))
                    {
                        if (part.IsChecked == true)
                        {
                            // When a part already has the wanted value it is flipped and flipped
                            // back, so its setter sees a real change each time.
                            if (part.IsSelected != value)
                            { part.IsSelected = (bool)value; }
                            else
                            {
                                part.IsSelected = !(bool)value;// refreshes 3D view
                                part.IsSelected = (bool)value;// refreshes 3D view
                            }
                        }
                    }
                }

                // The selector stays enabled only while at least one part is checked; with none
                // checked it is disabled for later calls.
                foreach (SectionPart part in (Items))
                {
                    if (part.IsChecked == true)
                    {
                        hasCheckedMaterials = true;
                        break;
                    }
                }
                if (hasCheckedMaterials == true)
                {
                    IsSelectorEnabled = true;
                }
                else
                {
                    IsSelectorEnabled = false;
                }


                _IsSelectorChecked = value;
            }
            else
            {
                // An indeterminate value is stored as off.
                _IsSelectorChecked = false;
            }
            // The viewer gets the plain selection refresh only when the selector is on and some
            // part is checked; in every other case it gets SelectionChanged with -1.
            if (hasCheckedMaterials == true && _IsSelectorChecked == true)
            {
                Project.myOCCViewer.SelectionChanged();
            }
            else
            {
                Project.myOCCViewer.SelectionChanged(-1);
            }


        }

        /// <summary>
        /// Joins a whole part and a fraction given in thousandths: (12, 345) gives 12.345, (12, 5)
        /// gives 12.005, and (-2, 500) gives -1.5 because the fraction is added, not given the sign
        /// of the whole part.
        /// </summary>
        public double convertToDouble(long intPrt, int fracPrt)
        {
            double K = 3;
            return intPrt + (fracPrt / Math.Pow(10.0, K));
        }

        /// <summary>
        /// Each pointer's numeric value becomes one material index, kept in the list's order as a
        /// double.
        /// </summary>
        public void SetMaterialOrder(List<IntPtr> estimatedMaterialOrder)
        {
            List<double> materialOrderTemp = new List<double>();

            foreach (IntPtr item in estimatedMaterialOrder)
            {
                materialOrderTemp.Add(item.ToInt64());
            }



            // An empty input leaves the previous Material_Order as it was, not cleared.
            if (materialOrderTemp.Count > 0)
            {
                Properties.Material_Order = materialOrderTemp;
            }

        }
        /// <summary>
        /// Reads the list as pairs of whole part and thousandths and converts each pair with
        /// convertToDouble; a trailing unpaired element is dropped, so [3, 250, 7, 40, 9] gives
        /// [3.25, 7.04].
        /// </summary>
        public List<double> ConvertRealArrayFromOCAF(List<IntPtr> realArray)
        {
            List<double> convertedArray = new List<double>();
            double result = 0;
            for (int i = 0; i < realArray.Count; i += 2)
            {
                // Guards the i + 1 read, so an odd count never indexes past the end.
                if (i + 1 < realArray.Count)
                {
                    result = convertToDouble(realArray[i].ToInt64(), realArray[i + 1].ToInt32());
                    convertedArray.Add(result);
                }
                result = 0;
            }
            return convertedArray;
        }
    }
}
