/*
 * Holds the editable slope settings of one cross-section and mirrors each change into the
 * section's geometry view, which stores them under string keys through setSectionOCAFProperties
 * and redraws the crest, benches, water and slope region. The constructor first writes starting
 * values for the text fields, then bindToOcaf attaches the handlers, so each later edit of a
 * number or text entry reaches the view through a handler. Text entries are parsed and
 * range-checked, and rejected input is cleared and sent as -99. Crest and slope height changes
 * call the view, which fills caller-supplied IntPtr lists with pairs of integer part and
 * thousandths; convertToDouble turns these back into doubles that drive the crest readout, the
 * estimated height and the bench lists. The strength and bench definition setters copy their value
 * down to every child part of the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using ObleNor.ViewModel.Application.Explorer;
using ObleNor.ViewModel.Input;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.ComponentModel;


namespace ObleNor
{
    /// <summary>
    /// Each instance belongs to one SectionItem (ofSection) and addresses the view through that
    /// section's tag, so nearly every member needs ofSection to be set.
    /// </summary>
    public class SectionItemProperties : BaseViewModel
    {
        /// <summary>
        /// Set from the height the view reports after benches are drawn or the crest moves, and
        /// only when that height is above zero. It is reset to 0 when the target slope height is
        /// cleared, and its own handler writes it to the view under the same name.
        /// </summary>
        NumberEntryViewModel _EstimatedSlopeHeight = new NumberEntryViewModel { Label = "Bench compatible slope height", Units = "m", Min = 0 };
        public NumberEntryViewModel EstimatedSlopeHeight
        {
            get { return _EstimatedSlopeHeight; }
            set
            {
                if (Equals(_EstimatedSlopeHeight, value))
                    return;
                _EstimatedSlopeHeight = value;
                RaisePropertyChanged("EstimatedSlopeHeight");
            }
        }
        /// <summary>
        /// The target height sent to the view and used to draw benches. A value of zero, below zero
        /// or null clears the slope drawing instead; see its handler in bindToOcaf.
        /// </summary>
        NumberEntryViewModel _SlopeHeight = new NumberEntryViewModel { Label = "Target slope height", Units = "m", Min = 0 };
        public NumberEntryViewModel SlopeHeight
        {
            get { return _SlopeHeight; }
            set
            {
                if (Equals(_SlopeHeight, value))
                    return;
                _SlopeHeight = value;
                RaisePropertyChanged("SlopeHeight");
            }
        }
        /// <summary>
        /// The entry limits it to the range 1 to 10, and its value is forwarded unchanged under the
        /// name "FoS".
        /// </summary>
        NumberEntryViewModel _FoS = new NumberEntryViewModel { Label = "FoS", Min = 1, Max = 10 };
        public NumberEntryViewModel FoS
        {
            get { return _FoS; }
            set
            {
                if (Equals(_FoS, value))
                    return;
                _FoS = value;
                RaisePropertyChanged("FoS");
            }
        }

        /// <summary>
        /// Kept as text so any input can be typed. Its handler accepts only a number above zero
        /// and, when the slope height is set, below that height.
        /// </summary>
        TextEntryViewModel _TensionCrack = new TextEntryViewModel { Label = "Tension crack depth", Units = "m", Tip = "Tension crack depth must be less than the overall slope height", Value = "" };
        public TextEntryViewModel TensionCrack
        {
            get { return _TensionCrack; }
            set
            {
                if (Equals(_TensionCrack, value))
                    return;
                _TensionCrack = value;
                RaisePropertyChanged("TensionCrack");
            }
        }

        /// <summary>
        /// Crest abscissa in metres. Each Value change recomputes the crest coordinates and redraws
        /// the benches through updateCrestProperty.
        /// </summary>
        NumberEntryViewModel _CrestPosition = new NumberEntryViewModel { Label = "Horizontal Crest Position", Units = "m", IsReadOnly = false, IsScrollable = false, Min = 0 };
        public NumberEntryViewModel CrestPosition
        {
            get { return _CrestPosition; }
            set
            {
                if (Equals(_CrestPosition, value))
                    return;
                _CrestPosition = value;
                RaisePropertyChanged("CrestPosition");
            }
        }

        /// <summary>
        /// Carries the same label as CrestPosition, but its changes go through
        /// updateCrestSelectorProperty, which updates the crest readout without redrawing benches.
        /// </summary>
        NumberEntryViewModel _CrestSelectorPosition = new NumberEntryViewModel { Label = "Horizontal Crest Position", Units = "m", IsReadOnly = false, IsScrollable = false, Min = 0 }; // Slope selection in horizontal distance in m
        public NumberEntryViewModel CrestSelectorPosition
        {
            get { return _CrestSelectorPosition; }
            set
            {
                if (Equals(_CrestSelectorPosition, value))
                {
                    return;
                }
                _CrestSelectorPosition = value;
                RaisePropertyChanged("CrestSelectorPosition");
            }
        }


        /// <summary>
        /// A read-only readout, set to the indexed Y that the view returns for the crest.
        /// </summary>
        NumberEntryViewModel _CrestY = new NumberEntryViewModel { Label = "Vertical Crest Position (Z)", IsReadOnly = true };
        public NumberEntryViewModel CrestY
        {
            get { return _CrestY; }
            set
            {
                if (Equals(_CrestY, value))
                    return;
                _CrestY = value;
                RaisePropertyChanged("CrestY");
            }
        }

        /// <summary>
        /// Zero or more is accepted; negative or unparsable input is cleared and sent as -99.
        /// </summary>
        TextEntryViewModel _SurchargeLoad = new TextEntryViewModel { Label = "SurchargeLoad magnitude", Tip = "Unit Weight of the Distributed Surcharge", Units = " kN/m²", Value = "" };
        public TextEntryViewModel SurchargeLoad
        {
            get { return _SurchargeLoad; }
            set
            {
                if (Equals(_SurchargeLoad, value))
                    return;
                _SurchargeLoad = value;
                RaisePropertyChanged("SurchargeLoad");
            }
        }

        /// <summary>
        /// Accepts 0 to 90 inclusive. For example, "90" is sent as 90, while "90.5" is cleared and
        /// sent as -99.
        /// </summary>
        TextEntryViewModel _InclinationSurchargeLoad = new TextEntryViewModel { Label = "α", Tip = "Inclination of the triangular component of distributed surcharge", Units = " °", Value = "" };
        public TextEntryViewModel InclinationSurchargeLoad
        {
            get { return _InclinationSurchargeLoad; }
            set
            {
                if (Equals(_InclinationSurchargeLoad, value))
                    return;
                _InclinationSurchargeLoad = value;
                RaisePropertyChanged("InclinationSurchargeLoad");
            }
        }

        /// <summary>
        /// Accepts zero or more, like SurchargeLoad.
        /// </summary>
        TextEntryViewModel _SurchargeDistanceFromCrest = new TextEntryViewModel { Label = "Surcharge from slope crest", Tip = "Distance of surcharge from slope crest", Units = " m", Value = "" };
        public TextEntryViewModel SurchargeDistanceFromCrest
        {
            get { return _SurchargeDistanceFromCrest; }
            set
            {
                if (Equals(_SurchargeDistanceFromCrest, value))
                    return;
                _SurchargeDistanceFromCrest = value;
                RaisePropertyChanged("SurchargeDistanceFromCrest");
            }
        }

        List<double> _Material_Order;
        public List<double> Material_Order
        {
            get { return _Material_Order; }
            set
            {
                // A List compares by reference here, so assigning a new list always raises the
                // change, even when its contents match the old one. The same holds for the other
                // list properties below.
                if (Equals(_Material_Order, value))
                    return;
                _Material_Order = value;
                RaisePropertyChanged("Material_Order");
            }
        }

        /// <summary>
        /// Bench heights, Z levels and X extents come from UpdateBenches as parallel lists and are
        /// replaced together each time the benches are redrawn.
        /// </summary>
        List<double> _Benches_Height;
        public List<double> Benches_Height
        {
            get { return _Benches_Height; }
            set
            {
                if (Equals(_Benches_Height, value))
                    return;
                _Benches_Height = value;
                RaisePropertyChanged("Benches_Height");
            }
        }

        List<double> _Benches_GlobalZ;
        public List<double> Benches_GlobalZ
        {
            get { return _Benches_GlobalZ; }
            set
            {
                if (Equals(_Benches_GlobalZ, value))
                    return;
                _Benches_GlobalZ = value;
                RaisePropertyChanged("Benches_GlobalZ");
            }
        }

        List<double> _Benches_GlobalX_Start;
        public List<double> Benches_GlobalX_Start
        {
            get { return _Benches_GlobalX_Start; }
            set
            {
                if (Equals(_Benches_GlobalX_Start, value))
                    return;
                _Benches_GlobalX_Start = value;
                RaisePropertyChanged("Benches_GlobalX_Start");
            }
        }

        List<double> _Benches_GlobalX_End;
        public List<double> Benches_GlobalX_End
        {
            get { return _Benches_GlobalX_End; }
            set
            {
                if (Equals(_Benches_GlobalX_End, value))
                    return;
                _Benches_GlobalX_End = value;
                RaisePropertyChanged("Benches_GlobalX_End");
            }
        }

        /// <summary>
        /// Passed to the view as 1 for true and 0 for false in bench and crest calculations. The
        /// self PropertyChanged handler also writes it to the view as "SlopeSide".
        /// </summary>
        bool _SlopeSide;
        public bool SlopeSide
        {
            get { return _SlopeSide; }
            set
            {
                if (_SlopeSide == value)
                    return;
                _SlopeSide = value;
                RaisePropertyChanged("SlopeSide");

            }
        }

        /// <summary>
        /// Starts true, so the slope drawings are shown and 1 is passed as the display flag until
        /// the user turns it off.
        /// </summary>
        bool _DisplayCrestChecked = true;
        public bool DisplayCrestChecked
        {
            get { return _DisplayCrestChecked; }
            set
            {
                if (_DisplayCrestChecked == value)
                    return;
                _DisplayCrestChecked = value;
                RaisePropertyChanged("DisplayCrestChecked");
            }
        }

        /// <summary>
        /// The section these settings belong to. Only the constructor sets it, and it stays null
        /// when the constructor returns early.
        /// </summary>
        public SectionItem ofSection { get; }



        /// <summary>
        /// These are public fields rather than properties. Assigning a new collection raises no
        /// change notice and leaves the handlers from bindToOcaf on the old collection.
        /// </summary>
        public ObservableCollection<XYCoords> groundWaterCoords = new ObservableCollection<XYCoords>();

        public ObservableCollection<WatertableGlobalPoint> GroundWater = new ObservableCollection<WatertableGlobalPoint>();

        public ObservableCollection<WatertableNew> GroundWaterNew = new ObservableCollection<WatertableNew>();

        /// <summary>
        /// Road slots in the view are addressed by index, and the handler in bindToOcaf clears 50
        /// of them on Reset.
        /// </summary>
        public ObservableCollection<Road> MyRoads = new ObservableCollection<Road>();

        /// <summary>
        /// Holds three rows in X, Y, Z order. The two crest update methods remove indexes 2, 1 and
        /// 0 and then re-add the rows, which relies on these three rows existing.
        /// </summary>
        public ObservableCollection<CrestCoords> MyCrestCoords = new ObservableCollection<CrestCoords>
        {
            new CrestCoords { Axis = "X", Global = "" }, new CrestCoords { Axis = "Y", Global = "" }, new CrestCoords { Axis = "Z", Global = "" }
        };

        /// <summary>
        /// Defaults to BenchHeight, which getBenchDefinition maps to 2.
        /// </summary>
        BenchDef _benchDef = BenchDef.BenchHeight;
        public BenchDef benchDef
        {
            get { return _benchDef; }
            set
            {
                if (_benchDef == value)
                    return;
                _benchDef = value;
                RaisePropertyChanged("benchDef");
                // After raising the change, copies the new value into every child part of the
                // section.
                UpdateBenchDef();
            }
        }

        /// <summary>
        /// Like benchDef, a new value is passed on to every child part, here through
        /// UpdateMohrCoulombDef.
        /// </summary>
        MohrCoulombDef _mohrCoulombDef;
        public MohrCoulombDef mohrCoulombDef
        {
            get { return _mohrCoulombDef; }
            set
            {
                if (_mohrCoulombDef == value)
                    return;
                _mohrCoulombDef = value;
                RaisePropertyChanged("mohrCoulombDef");
                UpdateMohrCoulombDef();
            }
        }

        HoekBrownDef _hoekBrownDef;
        public HoekBrownDef hoekBrownDef
        {
            get { return _hoekBrownDef; }
            set
            {
                if (_hoekBrownDef == value)
                    return;
                _hoekBrownDef = value;
                RaisePropertyChanged("hoekBrownDef");
                UpdateHoekBrownDef();
            }
        }

        BenchPropDef _benchPropDef;
        public BenchPropDef benchPropDef
        {
            get { return _benchPropDef; }
            set
            {
                if (_benchPropDef == value)
                    return;
                _benchPropDef = value;
                RaisePropertyChanged("benchPropDef");
                UpdateBenchPropDef();
            }
        }

        /// <summary>
        /// A new strength model is passed on to the child parts through UpdateStrengthModel after
        /// the change is raised.
        /// </summary>
        StrengthModel _StrengthModel;
        public StrengthModel strengthModel
        {
            get { return _StrengthModel; }
            set
            {
                if (_StrengthModel == value)
                    return;
                _StrengthModel = value;
                RaisePropertyChanged("strengthModel");
                UpdateStrengthModel();
            }
        }

        /// <summary>
        /// Created in the constructor with the section as SliceItem. Its confirmedValidPoints are
        /// redrawn when the crest display is switched back on.
        /// </summary>
        WaterDrawerPoints waterDrawerPoints;
        public WaterDrawerPoints WaterDrawerPoints
        {
            get { return waterDrawerPoints; }
            set
            {
                if (Equals(waterDrawerPoints, value))
                    return;
                waterDrawerPoints = value;
                RaisePropertyChanged("WaterDrawerPoints");
            }
        }

        /// <summary>
        /// If the section name is null, the constructor returns at once: ofSection stays null, no
        /// handlers are attached and the bench lists stay null.
        /// </summary>
        public SectionItemProperties(SectionItem section)
        {
            if (section.Name == null)
                return;
            // Set first, because initProperties and every handler write through ofSection.View and
            // ofSection.tag.
            ofSection = section;
            // initProperties writes -99 for the four text fields directly, before any handler
            // exists.
            initProperties();
            bindToOcaf();
            // Each of these assignments raises PropertyChanged, which the self handler attached by
            // bindToOcaf only logs.
            Material_Order = new List<double>();
            Benches_Height = new List<double>();
            Benches_GlobalZ = new List<double>();
            Benches_GlobalX_Start = new List<double>();
            Benches_GlobalX_End = new List<double>();
            this.WaterDrawerPoints = new WaterDrawerPoints { SliceItem = section };

        }

        /// <summary>
        /// Sends -99 for each text field, so the view starts with the same value the handlers send
        /// for cleared input.
        /// </summary>
        private void initProperties()
        {
            initProperty(TensionCrack, "TensionCrack");
            initProperty(SurchargeLoad, "SurchargeLoad");
            initProperty(InclinationSurchargeLoad, "InclinationSurchargeLoad");
            initProperty(SurchargeDistanceFromCrest, "SurchargeDistanceFromCrest");
        }

        /// <summary>
        /// Maps the bench definition to the integer the view expects: None is 0, BenchNumber is 1
        /// and BenchHeight is 2. A null argument or any other enum value gives 0. It reads the
        /// argument rather than this instance, so callers pass the instance whose setting they
        /// want.
        /// </summary>
        public int getBenchDefinition(SectionItemProperties sliceProp)
        {
            var result = 0;
            if (sliceProp == null)
                return result;

            switch (sliceProp.benchDef)
            {
                case BenchDef.None:
                    result = 0;
                    break;
                case BenchDef.BenchNumber:
                    result = 1;
                    break;
                case BenchDef.BenchHeight:
                    result = 2;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the enum member's name as text, falling back to "None" for null or for any
        /// unlisted value.
        /// </summary>
        public string getBenchDefinitionName(SectionItemProperties sliceProp)
        {
            if (sliceProp == null) return "None";

            switch (sliceProp.benchDef)
            {
                case BenchDef.None:
                    return "None";
                case BenchDef.BenchNumber:
                    return "BenchNumber";
                case BenchDef.BenchHeight:
                    return "BenchHeight";
                default:
                    return "None";
            }
        }

        /// <summary>
        /// Attaches every handler that pushes changes into the view. Each call adds another full
        /// set of handlers, so it is meant to run once per instance, as the constructor does.
        /// </summary>
        public void bindToOcaf()
        {
            // Only additions are expected; any other change to GroundWater is logged as an error
            // along with its event arguments.
            GroundWater.CollectionChanged += (s, e) =>
            {
                var water = ((ObservableCollection<WatertableGlobalPoint>)s);

                if (e.Action != NotifyCollectionChangedAction.Add)
                {
                    log.Error(e.Action);
                    log.Info(e);
                }
            };

            // updateProperties ignores any change other than Value, so label or range changes on
            // the entry are not sent.
            EstimatedSlopeHeight.PropertyChanged += (s, e) => { updateProperties(s, e, "EstimatedSlopeHeight"); };

            // Runs for any property change on the slope height entry, not only for Value.
            SlopeHeight.PropertyChanged += (s, e) =>
            {
                // A zero, negative or null height tears the slope down. The bench lines and region
                // are hidden, -98 is stored as the height and the water drawing is cancelled; only
                // then does the view forget the region and bench lines, because forgetting leaves
                // the shapes in place. Setting the estimate to 0 then goes through its own
                // handler, which writes 0 to the view.
                if (((NumberEntryViewModel)s).Value <= 0 || ((NumberEntryViewModel)s).Value == null)
                {
                    // Remove section region and bench lines
                    ofSection.View.HideBenchLines((int)ofSection.tag);
                    ofSection.View.HideSliceItemShape((IntPtr)ofSection.tag, "Slope_region");
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "SlopeHeight", -98d);

                    // Remove water drawing
                    WatertableGenerator wg = new WatertableGenerator(ofSection);
                    wg.CancelWaterDrawing(true, true);

                    // Remove View bindings without deletation of section region and bench lines
                    ofSection.View.ForgetSlopeRegion((int)ofSection.tag);
                    ofSection.View.ForgetBenchLines((int)ofSection.tag);

                    // Remove estimated slope height
                    ofSection.Properties.EstimatedSlopeHeight.Value = 0;

                    return;
                }

                updateProperties(s, e, "SlopeHeight");

                // Draw Benches
                try
                {
                    // Any exception during the bench update is swallowed and the handler returns.
                    // The height already sent stays in the view, as does anything applied before
                    // the failure.
                    int defBench = getBenchDefinition(this);
                    int side = (SlopeSide == true) ? 1 : 0;
                    int display = (DisplayCrestChecked == true) ? 1 : 0; // for auto display of Mohr
                    // These empty lists are filled by the view. ret holds the estimated height as
                    // an integer part at index 0 and thousandths at index 1; for example, 14 and
                    // 250 give 14.25.
                    var ret = new List<IntPtr>();
                    var matOrd = new List<IntPtr>();
                    var benchHeight = new List<IntPtr>();
                    var benchZGlobal = new List<IntPtr>();
                    var startX = new List<IntPtr>();
                    var endX = new List<IntPtr>();

                    // When CrestPosition is still null, only the height is stored and no benches
                    // are drawn.
                    if (CrestPosition.Value != null && SlopeHeight.Value != null)
                    {
                        // The view fills the material order and the four bench lists in parallel,
                        // and each is converted into a List<double> below. Replacing a list raises
                        // its change notice.
                        ofSection.View.UpdateBenches((IntPtr)ofSection.tag, CrestPosition.GetValue(), (double)SlopeHeight.Value, side, defBench, ret, matOrd, benchHeight, benchZGlobal, startX, endX, display);

                        // Update watetable in TMD
                        WatertableGenerator wg = new WatertableGenerator(ofSection);
                        wg.CancelWaterDrawing(true, true);

                        // Update Estimated slope height
                        var estimatedSlopeHeight = convertToDouble(ret[0].ToInt64(), ret[1].ToInt32());
                        // A reported height of zero or less keeps the previous estimate.
                        if (estimatedSlopeHeight > 0)
                            EstimatedSlopeHeight.Value = estimatedSlopeHeight;

                        // Update material order list
                        ofSection.SetMaterialOrder(matOrd);

                        // Update Benches Height list
                        ofSection.Properties.Benches_Height = ofSection.ConvertRealArrayFromOCAF(benchHeight);
                        ofSection.Properties.Benches_GlobalZ = ofSection.ConvertRealArrayFromOCAF(benchZGlobal);
                        ofSection.Properties.Benches_GlobalX_Start = ofSection.ConvertRealArrayFromOCAF(startX);
                        ofSection.Properties.Benches_GlobalX_End = ofSection.ConvertRealArrayFromOCAF(endX);
                    }
                }
                catch (System.Exception)
                {
                    return;
                }
            };

            FoS.PropertyChanged += (s, e) => updateProperties(s, e, "FoS");

            // Conditional update method for Crest tool on Cross Section
            CrestPosition.PropertyChanged += (s, e) =>
            {
                // CrestXY is raised for listeners before the crest is recomputed for the new
                // position.
                RaisePropertyChanged("CrestXY");
                updateCrestProperty(s, e, "CrestPosition");
            };

            // Conditional update method for Crest selection slider
            CrestSelectorPosition.PropertyChanged += (s, e) =>
            {
                RaisePropertyChanged("CrestXY");
                updateCrestSelectorProperty(s, e, "CrestSelectorPosition");
            };


            MyRoads.CollectionChanged += (s, e) =>
            {
                var road = ((ObservableCollection<Road>)s);
                // The Fatal message fires only when the count is exactly 50, matching the 50 slots
                // that Reset clears. Adding more roads is not refused.
                if (road.Count == 50) log.Fatal("There is 50 allocated roads please increaese array size");
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Each added road takes the collection count after the add as its index;
                        // for example, adding a road to a collection of two passes 3 to SetIndex.
                        // The road's width and vertical Z are then written to slot r.Index.
                        foreach (Road r in e.NewItems)
                        {
                            r.SetIndex(road.Count);
                            ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadWidth", (double)r.Index, r.Width);
                            ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadVertical", (double)r.Index, r.Vertical_Position_Z);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (Road r in e.OldItems)
                        {
                            r.PropertyChanged -= (o, x) =>
                            {
                                ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadWidth", (double)r.Index, r.Width);
                                ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadVertical", (double)r.Index, r.Vertical_Position_Z);
                            };
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset the OCAF array of roads
                        for (var i = 0; i < 50; i++)
                        {
                            // Reset clears slots 0 through 49 by writing a zero width and a zero
                            // vertical position to each.
                            ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadWidth", (double)i, 0d);
                            ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "RoadVertical", (double)i, 0d);
                        }
                        break;
                    default:
                        log.Error(e.Action);
                        log.Info(e);
                        break;
                }
            };

            GroundWaterNew.CollectionChanged += (s, e) => { var water = ((ObservableCollection<WatertableNew>)s); };

            // Converts the text to a number for the view. A null value sends -99 at once, and a
            // value that fails to parse or is negative is cleared from the entry and sent as -99.
            // For example, "2.5" sends 2.5, while "-1" and "x" both send -99.
            SurchargeDistanceFromCrest.PropertyChanged += (s, e) =>
            {
                var _surchargeDistanceFromCrest = (TextEntryViewModel)s;
                // A throwaway NumberEntryViewModel carries the number, so updateProperties, which
                // only forwards NumberEntryViewModel senders, accepts it. The original event args
                // still decide whether this counts as a Value change.
                var nevm = new NumberEntryViewModel { Value = -99 };
                double dist_surchargeFromCrest = -99;

                #region fix bad syntax
                if (_surchargeDistanceFromCrest.Value == null)
                {
                    nevm.Value = -99;
                    updateProperties(nevm, e, "SurchargeDistanceFromCrest");
                    return;
                }
                // double.TryParse without a culture argument uses the current culture, so the
                // decimal separator follows the user's settings.
                if (double.TryParse(_surchargeDistanceFromCrest.Value, out dist_surchargeFromCrest))
                {
                    if (dist_surchargeFromCrest < 0)
                    {
                        SurchargeDistanceFromCrest.Value = "";
                        dist_surchargeFromCrest = -99;
                    }
                }
                else
                {
                    SurchargeDistanceFromCrest.Value = "";
                    dist_surchargeFromCrest = -99;
                }
                #endregion

                nevm.Value = dist_surchargeFromCrest;

                updateProperties(nevm, e, "SurchargeDistanceFromCrest");
            };

            // Works like the distance handler, except that the accepted range is 0 to 90 degrees
            // inclusive.
            InclinationSurchargeLoad.PropertyChanged += (s, e) =>
            {
                var _inclinationSurchargeLoad = ((TextEntryViewModel)s);
                var nevm = new NumberEntryViewModel { Value = -99 };
                double alpha_surcharge = -99;

                #region fix bad syntax
                if (_inclinationSurchargeLoad.Value == null)
                {
                    nevm.Value = -99;
                    updateProperties(nevm, e, "InclinationSurchargeLoad");
                    return;
                }
                if (double.TryParse(_inclinationSurchargeLoad.Value, out alpha_surcharge))
                {
                    if (alpha_surcharge < 0 || alpha_surcharge > 90)
                    {
                        InclinationSurchargeLoad.Value = "";
                        alpha_surcharge = -99;
                    }
                }
                else
                {
                    InclinationSurchargeLoad.Value = "";
                    alpha_surcharge = -99;
                }
                #endregion

                nevm.Value = alpha_surcharge;

                updateProperties(nevm, e, "InclinationSurchargeLoad");
            };

            // Uses the same parse-and-clear scheme, accepting any magnitude of zero or more.
            SurchargeLoad.PropertyChanged += (s, e) =>
            {
                var _surchargeLoad = ((TextEntryViewModel)s);
                var nevm = new NumberEntryViewModel { Value = -99 };
                double surchargeMagnitude = -99;

                #region Fix bad syntax
                if (_surchargeLoad.Value == null)
                {
                    nevm.Value = -99;
                    updateProperties(nevm, e, "SurchargeLoad");
                    return;
                }
                if (double.TryParse(_surchargeLoad.Value, out surchargeMagnitude))
                {
                    if (surchargeMagnitude < 0)
                    {
                        SurchargeLoad.Value = "";
                        surchargeMagnitude = -99;
                    }
                }
                else
                {
                    SurchargeLoad.Value = "";
                    surchargeMagnitude = -99;
                }

                #endregion

                nevm.Value = surchargeMagnitude;

                updateProperties(nevm, e, "SurchargeLoad");
            };

            // The depth must be above zero and, when SlopeHeight has a value, below that height.
            // For example, with a height of 20, "5" sends 5, while "20" and "0" are cleared and
            // send -99. Without a slope height, only the lower bound applies.
            TensionCrack.PropertyChanged += (s, e) =>
            {
                var _tensionCrackDepth = ((TextEntryViewModel)s);
                var nevm = new NumberEntryViewModel { Value = -99 };
                double tenCrDepth = -99;

                #region fix bad sintax
                if (_tensionCrackDepth.Value == null)
                {
                    nevm.Value = -99;
                    updateProperties(nevm, e, "TensionCrack");
                    return;
                }
                if (double.TryParse(_tensionCrackDepth.Value, out tenCrDepth))
                {
                    if (SlopeHeight.Value != null)
                    {
                        if (tenCrDepth <= 0 || tenCrDepth >= SlopeHeight.Value)
                        {
                            TensionCrack.Value = "";
                            tenCrDepth = -99;
                        }
                    }
                    else if (tenCrDepth <= 0)
                    {
                        TensionCrack.Value = "";
                        tenCrDepth = -99;
                    }
                }
                else
                {
                    TensionCrack.Value = "";
                    tenCrDepth = -99;
                }
                #endregion

                nevm.Value = tenCrDepth;

                updateProperties(nevm, e, "TensionCrack");
            };

            // Changes to MyCrestCoords are not forwarded anywhere.
            MyCrestCoords.CollectionChanged += (s, e) => { return; };

            // Every property name is logged, but only SlopeSide and DisplayCrestChecked reach the
            // view. Other names, such as CrestXY or the bench lists, match no case.
            PropertyChanged += (s, e) =>
            {
                log.Debug(e.PropertyName);
                switch (e.PropertyName)
                {
                    case "SlopeSide":
                        ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, "SlopeSide", SlopeSide);
                        break;

                    case "DisplayCrestChecked":
                        if (DisplayCrestChecked == true)
                        {
                            // Written to the field rather than the property, so no further change
                            // notice is raised.
                            _DisplayCrestChecked = true;
                            ofSection.View.DisplaySlopeRegion((int)ofSection.tag);
                            ofSection.View.DisplayBenchLines((int)ofSection.tag);
                            ofSection.View.ShowSliceItemWaterLine((IntPtr)ofSection.tag, "Piezometric_line");
                            // Redraw each confirmed point
                            foreach (WaterDrawerPoint p in ofSection.Properties.WaterDrawerPoints.confirmedValidPoints)
                            {
                                // Each confirmed water point is drawn again, and its HashCode is
                                // replaced with the first value the view returns, tying the point
                                // to its new drawing. Afterwards, the road and terrain lines are
                                // rebuilt from the section's crest data.
                                var ret = new List<IntPtr>();
                                ofSection.View.DrawConfirmedWaterPoint(p.X, p.Y, p.Z, (IntPtr)ofSection.tag, ret);
                                p.HashCode = ret[0].ToInt32();
                            }
                            // Regenerate Road_and_terrain lines
                            ofSection.loadCrestData((int)ofSection.ObjectType);
                        }
                        else
                        {
                            _DisplayCrestChecked = false;
                            // Turning the display off only hides and erases drawings and forgets
                            // nothing, so switching it back on can show them again.
                            ofSection.View.EraseCrestPoints();
                            ofSection.View.EraseIntersectionPoints();
                            WatertableGenerator wg = new WatertableGenerator(ofSection);
                            wg.HideWaterDrawing();
                            ofSection.View.HideBenchLines((int)ofSection.tag);
                            ofSection.View.HideSliceItemShape((IntPtr)ofSection.tag, "Slope_region");

                        }
                        break;

                }
            };
        }

        /// <summary>
        /// Forwards a number only when the sender's type is exactly NumberEntryViewModel (a derived
        /// type fails the GetType check) and the changed property is Value. Value is then cast to
        /// double, so it is expected to hold a number at that point.
        /// </summary>
        protected void updateProperties(Object sender, PropertyChangedEventArgs e, string updateName)
        {
            if (sender.GetType().Equals(typeof(NumberEntryViewModel)))
            {
                if (e.PropertyName == "Value")
                {
                    var nevm = (NumberEntryViewModel)sender;
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, (double)nevm.Value);
                }
            }
        }


        /// <summary>
        /// Compares type names rather than types. A NumberEntryViewModel sends its current Value.
        /// For a TextEntryViewModel, only the four known names send -99, and any other name sends
        /// nothing.
        /// </summary>
        protected void initProperty(Object sender, string updateName)
        {
            var senderTypeName = sender.GetType().Name;
            var nevm = typeof(NumberEntryViewModel).Name;
            var evm = typeof(TextEntryViewModel).Name;

            if (senderTypeName == nevm)
            {
                var p = (NumberEntryViewModel)sender;
                ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, (double)p.Value);

            }
            else if (senderTypeName == evm)
            {

                if (updateName == "TensionCrack")
                {
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, -99d);
                }
                else if (updateName == "SurchargeLoad")
                {
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, -99d);
                }
                else if (updateName == "InclinationSurchargeLoad")
                {
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, -99d);
                }
                else if (updateName == "SurchargeDistanceFromCrest")
                {
                    ofSection.View.setSectionOCAFProperties((IntPtr)ofSection.tag, updateName, -99d);
                }

            }

        }

        /// <summary>
        /// Recomputes the crest when Value or DisplayCrestChecked changes. The view receives the
        /// crest position, slope height, side, bench definition and display flag, and fills crest
        /// with ten entries that are read as five integer-and-thousandths pairs.
        /// </summary>
        public void updateCrestProperty(Object sender, PropertyChangedEventArgs e, string updateName)
        {
            if (e.PropertyName == "Value" || e.PropertyName == "DisplayCrestChecked")
            {
                if (ofSection == null) { return; }
                if (ofSection.View == null) { return; }
                
                var crest = new List<IntPtr>(); 
                var ret = new List<IntPtr>();
                var dmp = new NumberEntryViewModel();

                if (e.PropertyName == "DisplayCrestChecked") { var p = CrestPosition; };
                if (e.PropertyName == "Value") { var p = (NumberEntryViewModel)sender; };
  
                // With no slope height set, 0 is passed to the view.
                double slopeHeight = 0;
                if (SlopeHeight.Value != null) { slopeHeight = (double)SlopeHeight.Value; }

                int side = (SlopeSide == true) ? 1 : 0;
                int display = (DisplayCrestChecked == true) ? 1 : 0; // for auto display of Mohr
                int defBench = getBenchDefinition(this);

                // The crest pairs come back in this order: indexed X, indexed Y, global X, global
                // Z, global Y. The estimated height comes back in ret.
                ofSection.View.setSectionOCAFCrestProperty((IntPtr)ofSection.tag, updateName, CrestPosition.GetValue(), crest, slopeHeight, (IntPtr)side, (IntPtr)defBench, ret, display);

                var indexedX = convertToDouble(crest[0].ToInt64(), crest[1].ToInt32());
                var indexedY = convertToDouble(crest[2].ToInt64(), crest[3].ToInt32());
                var globalX = convertToDouble(crest[4].ToInt64(), crest[5].ToInt32());
                var globalZ = convertToDouble(crest[6].ToInt64(), crest[7].ToInt32());
                var globalY = convertToDouble(crest[8].ToInt64(), crest[9].ToInt32());
                var estimatedSlopeHeight = convertToDouble(ret[0].ToInt64(), ret[1].ToInt32());

                // The estimate is shown only when it is above zero and the crest selector is off.
                if (estimatedSlopeHeight > 0)
                {
                    if (ofSection.IsCrestSelectorEnabled == false) // do not udpate the shown value when the Crest Selector checkbox is clicked
                        EstimatedSlopeHeight.Value = estimatedSlopeHeight;
                }

                CrestY.Value = indexedY;

                // Rows are removed from the highest index down, so each index is still valid when
                // used. The row labelled Y shows globalZ and the row labelled Z shows globalY. The
                // format "#.###" rounds to three decimals and drops trailing zeros; for example,
                // 12.3456 becomes "12.346" and 0 becomes an empty string.
                MyCrestCoords.RemoveAt(2);
                MyCrestCoords.RemoveAt(1);
                MyCrestCoords.RemoveAt(0);
                MyCrestCoords.Add(new CrestCoords { Axis = "X", Global = globalX.ToString("#.###") });
                MyCrestCoords.Add(new CrestCoords { Axis = "Y", Global = globalZ.ToString("#.###") });
                MyCrestCoords.Add(new CrestCoords { Axis = "Z", Global = globalY.ToString("#.###") });

                // Draw Benches every time crest position/side is modified
                var benchesDefBench = ofSection.Properties.getBenchDefinition(ofSection.Properties);
                // Benches are redrawn with the settings read through ofSection.Properties, and
                // only when both the crest position and the slope height are set. The results feed
                // the estimate, the material order and the bench lists, as in the SlopeHeight
                // handler.
                var benchesSide = (ofSection.Properties.SlopeSide == true) ? 1 : 0;
                var benchRet = new List<IntPtr>();
                var matOrd = new List<IntPtr>();
                var benchHeight = new List<IntPtr>();
                var benchZGlobal = new List<IntPtr>();
                var startX = new List<IntPtr>();
                var endX = new List<IntPtr>();

                if (ofSection.Properties.CrestPosition.Value != null)
                {
                    if (ofSection.Properties.SlopeHeight.Value != null)
                    {
                        ofSection.View.UpdateBenches((IntPtr)ofSection.tag, ofSection.Properties.CrestPosition.GetValue(),
                            (double)ofSection.Properties.SlopeHeight.Value, benchesSide, benchesDefBench, benchRet, matOrd, benchHeight, benchZGlobal, startX, endX, display);

                        // Update Estimated slope height
                        var estimatedSlopeHeight1 = convertToDouble(benchRet[0].ToInt64(), benchRet[1].ToInt32());
                        if (estimatedSlopeHeight1 > 0)
                            ofSection.Properties.EstimatedSlopeHeight.Value = estimatedSlopeHeight1;

                        // Update material order list
                        ofSection.SetMaterialOrder(matOrd);

                        // Update Benches Height list
                        ofSection.Properties.Benches_Height = ofSection.ConvertRealArrayFromOCAF(benchHeight);
                        ofSection.Properties.Benches_GlobalZ = ofSection.ConvertRealArrayFromOCAF(benchZGlobal);
                        ofSection.Properties.Benches_GlobalX_Start = ofSection.ConvertRealArrayFromOCAF(startX);
                        ofSection.Properties.Benches_GlobalX_End = ofSection.ConvertRealArrayFromOCAF(endX);
                    }
                }

            }
        }

        /// <summary>
        /// Mirrors updateCrestProperty but passes CrestSelectorPosition to the view and does not
        /// redraw benches, so moving the selector updates only the crest readout, CrestY and the
        /// estimate.
        /// </summary>
        public void updateCrestSelectorProperty(Object sender, PropertyChangedEventArgs e, string updateName)
        {
            if (e.PropertyName == "Value" || e.PropertyName == "DisplayCrestChecked")
            {
                if (ofSection == null) { return; }
                if (ofSection.View == null) { return; }

                var crest = new List<IntPtr>();
                var ret = new List<IntPtr>();
                var dmp = new NumberEntryViewModel();

                if (e.PropertyName == "DisplayCrestChecked") { var p = CrestPosition; };
                if (e.PropertyName == "Value") { var p = (NumberEntryViewModel)sender; };

                double slopeHeight = 0;
                if (SlopeHeight.Value != null) { slopeHeight = (double)SlopeHeight.Value; }

                int side = (SlopeSide == true) ? 1 : 0;
                int display = (DisplayCrestChecked == true) ? 1 : 0; // for auto display of Mohr
                int defBench = getBenchDefinition(this);

                var ss = CrestSelectorPosition.GetValue();

                ofSection.View.setSectionOCAFCrestProperty((IntPtr)ofSection.tag, updateName, CrestSelectorPosition.GetValue(), crest, slopeHeight, (IntPtr)side, (IntPtr)defBench, ret, display);

                var indexedX = convertToDouble(crest[0].ToInt64(), crest[1].ToInt32());
                var indexedY = convertToDouble(crest[2].ToInt64(), crest[3].ToInt32());
                var globalX = convertToDouble(crest[4].ToInt64(), crest[5].ToInt32());
                var globalZ = convertToDouble(crest[6].ToInt64(), crest[7].ToInt32());
                var globalY = convertToDouble(crest[8].ToInt64(), crest[9].ToInt32());
                var estimatedSlopeHeight = convertToDouble(ret[0].ToInt64(), ret[1].ToInt32());

                if (estimatedSlopeHeight > 0)
                {
                    if (ofSection.IsCrestSelectorEnabled == false) // do not udpate the shown value when the Crest Selector checkbox is clicked
                        EstimatedSlopeHeight.Value = estimatedSlopeHeight;
                }

                CrestY.Value = indexedY;

                MyCrestCoords.RemoveAt(2);
                MyCrestCoords.RemoveAt(1);
                MyCrestCoords.RemoveAt(0);
                MyCrestCoords.Add(new CrestCoords { Axis = "X", Global = globalX.ToString("#.###") });
                MyCrestCoords.Add(new CrestCoords { Axis = "Y", Global = globalZ.ToString("#.###") });
                MyCrestCoords.Add(new CrestCoords { Axis = "Z", Global = globalY.ToString("#.###") });
            }
        }

        /// <summary>
        /// Pushes the section's bench definition into each child item, treating every item in
        /// ofSection.Items as a SectionPart. The next four methods do the same for their own
        /// setting.
        /// </summary>
        public void UpdateBenchDef()
        {
            foreach (OCCTItem item in ofSection.Items)
            {
                var part = item as SectionPart;
                part.Properties.benchDef = benchDef;
            }
        }

        public void UpdateBenchPropDef()
        {
            foreach (OCCTItem item in ofSection.Items)
            {
                var part = item as SectionPart;
                part.Properties.benchPropDef = benchPropDef;
            }
        }

        public void UpdateHoekBrownDef()
        {
            foreach (OCCTItem item in ofSection.Items)
            {
                var part = item as SectionPart;
                part.Properties.hoekBrownDef = hoekBrownDef;
            }
        }

        public void UpdateMohrCoulombDef()
        {
            foreach (OCCTItem item in ofSection.Items)
            {
                var part = item as SectionPart;
                part.Properties.mohrCoulombDef = mohrCoulombDef;
            }
        }

        public void UpdateStrengthModel()
        {
            foreach (OCCTItem item in ofSection.Items)
            {
                var part = item as SectionPart;
                part.Properties.strengthModel = strengthModel;
            }
        }

        /// <summary>
        /// The view returns each real number as an integer part and a thousandths part, and the
        /// result is intPrt + fracPrt / 1000. For example, 7 and 45 give 7.045, while 7 and 450
        /// give 7.45.
        /// </summary>
        public double convertToDouble(long intPrt, int fracPrt)
        {
            // OCCTProxy return numbers with fixed precision to 3 floating points
            double formatter = 3;
            return (intPrt + fracPrt / Math.Pow(10, formatter));
        }
    }
}
