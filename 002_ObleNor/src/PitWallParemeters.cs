/*
 * Edits the pit wall settings of the section last selected on the bound SelectionViewModel: roads,
 * crest coordinates, ground water, bench definition, slope side and crest display. Property
 * changes on the view model refill the three data grids and sync the toggles and the bench combo
 * box from the section's properties. The control's own handlers push toggle states back into those
 * properties and into the section's native view through calls such as UpdateBenches,
 * setSectionOCAFProperties and HideWaterPoint. Native results come back as lists of IntPtr holding
 * each number as an integer part and a thousandths part, which convertToDouble joins. BndObj is
 * set only in UserControl_Loaded, and the handlers that read it depend on that having run with a
 * SelectionViewModel DataContext.
 */
using ObleNor.ViewModel.Application.Explorer;
using ObleNor.ViewModel.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for PitWallParemeters.xaml
    /// </summary>
    public partial class PitWallParemeters : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SelectionViewModel BndObj;

        /// <summary>
        /// The members' integer values, SlopeSide 0 and DisplayCrest 1, are what the toggle
        /// handlers pass as the button argument of sectionItemToogleButtonLogic.
        /// </summary>
        public enum ToogleButtons { SlopeSide, DisplayCrest}
        private static string LeftSlopeSideImage = "/res/slope_left_right.png";
        private static string RightSlopeSideImage = "/res/slope_right_left.png";
        /// <summary>
        /// Starts on the left-to-right image; SlopeSideImage reads and writes this field without
        /// raising a change notification, and UpdateImage sets the image control directly instead.
        /// </summary>
        public string _SlopeSideImage = LeftSlopeSideImage;
        public string SlopeSideImage
        {
            get { return _SlopeSideImage; }
            set { _SlopeSideImage = value; }
        }

        public PitWallParemeters()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                BndObj = this.DataContext as SelectionViewModel;
                BndObj.PropertyChanged += BndObj_PropertyChanged;
               
            }
            else
            {
                log.Error("GetTypeCant Load: Explorer"); 
            }
        }

        private void BndObj_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            log.Info("PitWallParemeters PropertiesChanged");
            // The grids are refilled on every property change, not only on selection changes; only
            // a change of LastSelectedSectionItem also resyncs the bench combo box.
            udpateDisplayedData();
            if (e.PropertyName == "LastSelectedSectionItem" && BndObj.LastSelectedSectionItem.Properties != null)
            {
                // This mapping is the inverse of Benchs_SelectionChanged, so setting SelectedIndex
                // here raises that handler, which writes the same benchDef back; values outside
                // the three cases leave the combo box as it is.
                switch (BndObj.LastSelectedSectionItem.Properties.benchDef)
                {
                    case BenchDef.None:
                        Benchs.SelectedIndex = 0;
                        break;
                    case BenchDef.BenchNumber:
                        Benchs.SelectedIndex = 1;
                        break;
                    case BenchDef.BenchHeight:
                        Benchs.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
            }
        }

        private void udpateDisplayedData()
        {
            // A null section leaves the grids bound to whatever they showed before.
            if (BndObj.LastSelectedSectionItem != null)
            {
                log.Debug("Loaded Roast on section");
                RoadsData.ItemsSource = BndObj.LastSelectedSectionItem.Properties.MyRoads;
                CrestData.ItemsSource = BndObj.LastSelectedSectionItem.Properties.MyCrestCoords;
                WatertableData.ItemsSource = BndObj.LastSelectedSectionItem.Properties.GroundWater;

                log.Debug("Exception!!"); 
                log.Debug("BndObj.LastSelectedSectionItem.GetType().Name = " + BndObj.LastSelectedSectionItem.GetType().Name);  
                // The toggles are synced only when the view model's last selected item is exactly
                // of type SectionItem, compared by type name, so subclasses do not match.
                if (BndObj.ViewModel.SelectionViewModel.LastSelectedItem != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionItem")
                {
                    try
                    {
                        // Changing IsChecked in code raises the toggle's Checked or Unchecked
                        // handler, so loading a section whose flags differ from the toggles writes
                        // the same values back through sectionItemToogleButtonLogic, and an
                        // unchecked crest also erases crest and intersection points from the
                        // viewer.
                        DisplayCrest.IsChecked = BndObj.LastSelectedSectionItem.Properties.DisplayCrestChecked;
                        // Likewise the slope side toggle and its image follow the section's side.
                        LeftRightSelection.IsChecked = BndObj.LastSelectedSectionItem.Properties.SlopeSide;
                    }
                    catch (Exception ex)
                    {
                        log.Debug("Exception::udpateDisplayedData - " + ex.Message);
                    } 
                }
            } 
        }

        private void sectionItemToogleButtonLogic(bool checkedState, int button)
        {
            // Items whose type is named OCCTItem are skipped by both cases; an exception from a
            // cast or a native call is logged at debug level and the property keeps its old value.
            switch (button)
            {
                //Slope Side Toggle
                case (int)PitWallParemeters.ToogleButtons.SlopeSide:
                    if (this.DataContext != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name != "OCCTItem")
                    {
                        try
                        {
                            // Anything other than a SectionPart is cast to SectionItem, and a
                            // failing cast ends in the catch block below.
                            if (BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name != "SectionPart")
                            {
                                    SectionItem sectionItem = (SectionItem)BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
                                    SectionItemProperties sectionItemProperties = sectionItem.Properties;
                                    sectionItemProperties.SlopeSide = checkedState;
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Debug("Exception::sectionItemToogleButtonLogic - " + ex.Message);
                        }
                    }
                    break;
                //Crest Display
                case (int)PitWallParemeters.ToogleButtons.DisplayCrest:
                    if (this.DataContext != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name != "OCCTItem")
                    {
                        try
                        {
                            if (BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionItem")
                            {
                                SectionItem sectionItem = (SectionItem)BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
                                // The native crest flag is set first, as 1.0 or 0.0, then the
                                // property; if the native call throws, DisplayCrestChecked keeps
                                // its old value.
                                sectionItem.View.setSectionOCAFProperties((IntPtr)sectionItem.tag, (string)"CrestDisplay", checkedState == true ? 1.0 : 0.0);
                                sectionItem.Properties.DisplayCrestChecked = checkedState;
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Debug("Exception::sectionItemToogleButtonLogic - " + ex.Message);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        //Used to clear label textbox focus when enter is pressed
        protected void OnKeyDownHandler_Enter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The type name is compared exactly, so only a LabelTextBox itself, not a
                // subclass, loses focus.
                if (e.Source.GetType().Name == "LabelTextBox")
                {
                    LabelTextBox ltb = e.Source as LabelTextBox;
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(ltb), null);
                    Keyboard.ClearFocus();
                }
            }
        }

        /// <summary>
        /// Both crest handlers route through sectionItemToogleButtonLogic with the DisplayCrest
        /// code and differ only in the flag passed.
        /// </summary>
        private void DisplayCrest_Checked(object sender, RoutedEventArgs e)
        {
            sectionItemToogleButtonLogic(true, (int)PitWallParemeters.ToogleButtons.DisplayCrest);
        }

        private void DisplayCrest_Unchecked(object sender, RoutedEventArgs e)
        {
            sectionItemToogleButtonLogic(false, (int)PitWallParemeters.ToogleButtons.DisplayCrest);
            // After the flag is cleared, the crest and intersection points drawn in the project's
            // viewer are erased.
            BndObj.ViewModel.SelectionViewModel.LastSelectedProject.myOCCViewer.View.EraseCrestPoints();
            BndObj.ViewModel.SelectionViewModel.LastSelectedProject.myOCCViewer.View.EraseIntersectionPoints();
        }

        private void LeftRightSelection_Click(object sender, RoutedEventArgs e)
        {
            // A ToggleButton toggles its state before raising Click, so the Checked or Unchecked
            // handler has already stored the new SlopeSide by the time this rebuild runs.
            if (this.DataContext != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionItem")
            {
                SectionItem sectionItem = (SectionItem)BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
                // Everything drawn for the old side is hidden first: intersection points, bench
                // lines, the slope region, the piezometric line and each confirmed water point.
                sectionItem.View.EraseIntersectionPoints();
                sectionItem.View.HideBenchLines((int)sectionItem.tag);
                sectionItem.View.HideSliceItemShape((IntPtr)sectionItem.tag, "Slope_region");
                sectionItem.View.HideSliceItemShape((IntPtr)sectionItem.tag, "Piezometric_line");

                //Unregister the points at one by one
                List<WaterDrawerPoint> confirmedValidPoints = sectionItem.Properties.WaterDrawerPoints.confirmedValidPoints;
                if (confirmedValidPoints.Count > 0)
                {
                    int outerIndex = 0;
                    foreach (var confirmedValidPoint in confirmedValidPoints)
                    {
                        // Points are hidden by their 0-based position in the list together with
                        // the hash code stored when they were drawn.
                        sectionItem.View.HideWaterPoint(outerIndex, (IntPtr)sectionItem.tag, confirmedValidPoint.HashCode);
                        outerIndex++;
                    }
                }

                // The native call takes integers, so both flags become 1 or 0.
                int benchDef = sectionItem.Properties.getBenchDefinition(sectionItem.Properties);
                int SlopeSide = sectionItem.Properties.SlopeSide == true ? 1 : 0;
                int DisplayCrestChecked = sectionItem.Properties.DisplayCrestChecked == true ? 1 : 0;

                // These empty lists are handed to UpdateBenches, and the code reads its results
                // out of them afterwards.
                List<IntPtr> OutputArgs = new List<IntPtr>();
                List<IntPtr> UpdatedMaterialOrder = new List<IntPtr>();
                List<IntPtr> BenchHeight = new List<IntPtr>();
                List<IntPtr> BenchZs = new List<IntPtr>();
                List<IntPtr> BenchStartXs = new List<IntPtr>();
                List<IntPtr> BenchEndZs = new List<IntPtr>();

                // Nothing is recomputed unless both the crest position and the slope height have
                // values; in that case the shapes hidden above stay hidden.
                if (sectionItem.Properties.CrestPosition.Value != null)
                {
                    if (sectionItem.Properties.SlopeHeight.Value != null)
                    {
                        sectionItem.View.UpdateBenches((IntPtr)sectionItem.tag, sectionItem.Properties.CrestPosition.GetValue(), 
                            (double)sectionItem.Properties.SlopeHeight.Value, SlopeSide, benchDef, 
                            OutputArgs, UpdatedMaterialOrder, BenchHeight, BenchZs, BenchStartXs, BenchEndZs,
                            DisplayCrestChecked);
                        //This function will create new water table because the X , Y , Z of the toe has been changed. According to bench height change.
                        WatertableGenerator watertableGenerator = new WatertableGenerator(sectionItem);
                        watertableGenerator.CancelWaterDrawing(true, true);

                        // OutputArgs[0] and [1] are the integer and thousandths parts of the new
                        // slope height, so 25 and 400 give 25.4; a result of 0 or less keeps the
                        // previous EstimatedSlopeHeight.
                        double slopeHeight = convertToDouble(OutputArgs[0].ToInt64(), OutputArgs[1].ToInt32());
                        if (slopeHeight > 0)
                        {
                            sectionItem.Properties.EstimatedSlopeHeight.Value = slopeHeight;
                        }
                        // The material order and the four bench arrays are replaced wholesale from
                        // the native results.
                        sectionItem.SetMaterialOrder(UpdatedMaterialOrder);
                        sectionItem.Properties.Benches_Height = sectionItem.ConvertRealArrayFromOCAF(BenchHeight);
                        sectionItem.Properties.Benches_GlobalZ = sectionItem.ConvertRealArrayFromOCAF(BenchZs); 
                        sectionItem.Properties.Benches_GlobalX_Start = sectionItem.ConvertRealArrayFromOCAF(BenchStartXs);
                        sectionItem.Properties.Benches_GlobalX_End = sectionItem.ConvertRealArrayFromOCAF(BenchEndZs);
                    }
                }     
            }
        }

        private void LeftRightSelection_Checked(object sender, RoutedEventArgs e)
        {
            sectionItemToogleButtonLogic(true, (int)PitWallParemeters.ToogleButtons.SlopeSide);
            if (this.DataContext != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionItem")
            {
                // Checked shows the left-to-right image and Unchecked the right-to-left one.
                UpdateImage(true);
            }
        }

        private void LeftRightSelection_Unchecked(object sender, RoutedEventArgs e)
        {
            sectionItemToogleButtonLogic(false, (int)PitWallParemeters.ToogleButtons.SlopeSide);
            if (this.DataContext != null && BndObj.ViewModel.SelectionViewModel.LastSelectedItem.GetType().Name == "SectionItem")
            {
                UpdateImage(false);
            }
        }

        private void UpdateImage(bool toogleChecked)
        {
            string img;
            if (toogleChecked)
            {
                img = LeftSlopeSideImage;
            }
            else
            {
                img = RightSlopeSideImage;
            }

            // A new BitmapImage is built from the relative path on every toggle.
            BitmapImage bitmapImage = new BitmapImage(new Uri(img, UriKind.Relative));
            this.SlopeSideImg.Source = bitmapImage;
        }

        /// <summary>
        /// Index 0 and any index outside 0–2, such as -1 when the selection is cleared, set None.
        /// </summary>
        private void Benchs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indices 1 and 2 give BenchNumber and BenchHeight; the value goes straight into the
            // last selected section's properties.
            switch (Benchs.SelectedIndex)
            {
                case 0:
                    BndObj.LastSelectedSectionItem.Properties.benchDef = BenchDef.None;
                    break;
                case 1:
                    BndObj.LastSelectedSectionItem.Properties.benchDef = BenchDef.BenchNumber;
                    break;
                case 2:
                    BndObj.LastSelectedSectionItem.Properties.benchDef = BenchDef.BenchHeight;
                    break;
                default:
                    string s = string.Format("Selected index not found {0}", Benchs.SelectedIndex);
                    log.Error(s);
                    //Equal to index 0
                    BndObj.LastSelectedSectionItem.Properties.benchDef = BenchDef.None;
                    break;
            }
        }

        private void ExprotTOJson_Click(object sender, RoutedEventArgs e)
        {
            BndObj.LastSelectedSectionItem.ExportAsJson();
        }

        private void OpenOptimiserSettings_Click(object sender, RoutedEventArgs e)
        {
            SettingsView settingsView = new SettingsView(BndObj, BndObj.LastSelectedSectionItem);
            // ShowDialog blocks until the settings window closes; the window receives both the
            // view model and the selected section.
            settingsView.ShowDialog();
        }

        /// <summary>
        /// Click event of Trim Button
        /// </summary>
        private void TrimPit_Click(object sender, RoutedEventArgs e)
        {
            // The section is captured at click time, so the completion step saves the slice that
            // was trimmed even if the selection changes meanwhile.
            SectionItem thisItem = this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem;
            this.BndObj.ViewModel.StatusBar.ProgressBar = Visibility.Visible;
            this.BndObj.ViewModel.StatusBar.Text = "Trimming";
            // The button stays disabled and the status bar shows progress until the completion
            // handler runs.
            this.TrimPit.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object s, DoWorkEventArgs args)
            {
                bool status = true;
                // TrimPit runs on a worker thread, and the status wrapped in the FileImportWorker
                // result is always true as set here.
                thisItem.View.TrimPit(thisItem.tag);
                args.Result = new FileImportWorker() { Status = status };
            };
            worker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs args)
            {
                // BackgroundWorker raises RunWorkerCompleted on the thread that started it, here
                // the UI thread, so the native save and the resets of the button and status bar
                // run there.
                if (((FileImportWorker)args.Result).Status == true)
                {
                    thisItem.View.SaveTrimmedSlice(thisItem.tag);
                }
                else
                {
                    MessageBox.Show("Can't read this file", "Error!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                this.TrimPit.IsEnabled = true;
                this.BndObj.ViewModel.StatusBar.ProgressBar = Visibility.Collapsed;
                this.BndObj.ViewModel.StatusBar.Text = "";
            };
            // RunWorkerAsync returns at once, so the UI keeps responding while the trim runs.
            worker.RunWorkerAsync();
        }

        private void CrestSelector_Click(object sender, RoutedEventArgs e)
        {
            SectionItem sectionItem = (SectionItem)BndObj.ViewModel.SelectionViewModel.LastSelectedItem;
            // The current camera is saved before switching to the front view, and all displayed
            // objects are hidden so that only the slice aligned to the XZ plane shows for crest
            // picking.
            sectionItem.View.SaveViewPosition();
            sectionItem.View.FrontView();
            sectionItem.View.HideAIS_DisplayedObjects();
            sectionItem.View.DisplaySliceAlignedToXZ(sectionItem.tag);
            BndObj.LastSelectedSectionItem.IsCrestSelectorEnabled = true;
            // Picking a new crest discards the ground water and every water drawer point, both
            // unconfirmed and confirmed.
            BndObj.LastSelectedSectionItem.Properties.GroundWater.Clear();
            BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.ClearUnconfirmedPoints();
            BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.ClearConfirmedPoints();
            BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.confirmedValidPoints.Clear();
        }

        private void OnDeleteRoadButtonClicked(object sender, RoutedEventArgs e)
        {
            bool isConfirmation = false;

            // The work is done on new Road instances built from each original; at the end MyRoads
            // is cleared and refilled with these new instances.
            var originalCollection = BndObj.LastSelectedSectionItem.Properties.MyRoads.Select(item => new Road(item)).ToList();
            var itemsToRemove = new List<Road>();

            if (originalCollection.Count > 0)
            {
                foreach (Road item in originalCollection)
                {
                    if (item != null)
                    {
                        if (item.IsSelected == true)
                        {
                            // Only one Yes is asked for: the first selected road prompts, and
                            // after Yes every later selected road is removed without asking;
                            // answering No keeps that road, and the next selected road prompts
                            // again.
                            if (isConfirmation == false)
                            {
                                MessageBoxResult result = MessageBox.Show("Are you sure you want to remove this road?", "Confirmation", MessageBoxButton.YesNo);
                                if (result == System.Windows.MessageBoxResult.Yes)
                                {
                                    itemsToRemove.Add(item);
                                    isConfirmation = true;
                                }
                            }
                            else
                            {
                                itemsToRemove.Add(item);
                            }
                        }
                    }
                }

                foreach (Road item in itemsToRemove)
                {
                    originalCollection.Remove(item);
                }

                //Reset road indexes
                for (int i = 0; i < originalCollection.Count; i++)
                {
                    // The first road becomes 1, and each later road becomes the previous index
                    // plus one unless its index is exactly the previous minus one; indices 1, 3, 4
                    // left after a removal become 1, 2, 3.
                    if (i == 0)
                    {
                        originalCollection[i].SetIndex(1);
                    }
                    else
                    {
                        if (originalCollection[i].Index != originalCollection[i - 1].Index - 1)
                        {
                            originalCollection[i].SetIndex(originalCollection[i - 1].Index + 1);
                        }
                    }
                }

                BndObj.LastSelectedSectionItem.Properties.MyRoads.Clear();
                foreach (Road item in originalCollection)
                {
                    BndObj.LastSelectedSectionItem.Properties.MyRoads.Add(item);
                }
                RoadsData.ItemsSource = BndObj.LastSelectedSectionItem.Properties.MyRoads;
            }
        }

        private void OnAddRoadButtonClicked(object sender, RoutedEventArgs e)
        {
            Road r = new Road(BndObj.LastSelectedSectionItem);
            // The new road's index is the count before adding, so with two roads it gets 2; its
            // width and Z start at 0.
            r.SetIndex(BndObj.LastSelectedSectionItem.Properties.MyRoads.Count);
            r.Width = 0;
            r.Vertical_Position_Z = 0;
            BndObj.LastSelectedSectionItem.Properties.MyRoads.Add(r);
            RoadsData.ItemsSource = BndObj.LastSelectedSectionItem.Properties.MyRoads;
        }

        private void OnDeleteWaterButtonClicked(object sender, RoutedEventArgs e)
        {
            WatertableGenerator watertableGenerator = new WatertableGenerator(BndObj.LastSelectedSectionItem);
            watertableGenerator.CancelWaterDrawing(true, true);
        }

        private void OnDrawWaterButtonClicked(object sender, RoutedEventArgs e)
        {
            // Drawing starts only once benches exist and a slope height entry is present;
            // otherwise the click does nothing.
            NumberEntryViewModel SlopeHeight = BndObj.LastSelectedSectionItem.Properties.SlopeHeight;
            //Allow user to draw the watertable when slope height is specified
            if (BndObj.LastSelectedSectionItem.Properties.Benches_GlobalZ.Count > 0 &&
                SlopeHeight != null)
            {
                BndObj.LastSelectedSectionItem.View.HideWaterPointsAndLine((IntPtr)BndObj.LastSelectedSectionItem.tag);
                List<WaterDrawerPoint> confirmedValidPoints = BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.confirmedValidPoints;
                if (confirmedValidPoints.Count > 0)
                {
                    foreach (var confirmedValidPoint in confirmedValidPoints)
                    {
                        // Here each point is hidden by its own Index minus one rather than by its
                        // list position.
                        BndObj.LastSelectedSectionItem.View.HideWaterPoint(confirmedValidPoint.Index - 1, (IntPtr)BndObj.LastSelectedSectionItem.tag, confirmedValidPoint.HashCode);
                    }
                }

                BndObj.LastSelectedSectionItem.IsWaterDrawerEnabled = true;
                BndObj.LastSelectedSectionItem.IsWaterDeleteButtonEnabled = true;
                // Confirmed points are cleared before AddToeWaterPoint, so the toe becomes the
                // first confirmed point of the new drawing.
                BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.confirmedValidPoints.Clear();

                AddToeWaterPoint();
            }
        }

        public void PointsSetByUser()
        {
            ObservableCollection<WatertableGlobalPoint> existingGroundWater = BndObj.LastSelectedSectionItem.Properties.GroundWater;
            if (existingGroundWater.Count > 0)
            {
                // Every existing ground water point is marked as user-added; an empty collection
                // changes nothing.
                foreach (var item in existingGroundWater)
                {
                    item.AddedByUser = true;
                }
            }
        }

        public void AddToeWaterPoint()
        {
            List<double> BenchStart = BndObj.LastSelectedSectionItem.Properties.Benches_GlobalX_Start;
            List<double> Benches_GlobalZ = BndObj.LastSelectedSectionItem.Properties.Benches_GlobalZ;
            if (Benches_GlobalZ.Count > 0 && BenchStart.Count > 0)
            {
                // The toe is taken as the start X and the Z of the last bench, which is why both
                // lists must be non-empty.
                double Point_X = BenchStart.Last();
                double Point_Z = Benches_GlobalZ.Last();
                double Point_Y = 0;
                int outParam = 0;

                List<IntPtr> outValue1 = new List<IntPtr>();
                List<IntPtr> outValue2 = new List<IntPtr>();
                // The native call fills outValue1 with X, Y and Z as integer and thousandths pairs
                // at positions 0 to 5; outValue2 is passed on to DrawConfirmedWaterPoint, and its
                // second entry is read afterwards as the point's hash code.
                BndObj.LastSelectedSectionItem.View.GetWaterPointXYZFromXZ(Point_X, Point_Z, outValue1, outValue2, (int)BndObj.LastSelectedSectionItem.tag);

                if (outValue1.Count > 0 && outValue2.Count > 0)
                {
                    // The toe is tied to the last bench line, index count minus one.
                    int index = BndObj.LastSelectedSectionItem.Properties.Benches_GlobalZ.Count - 1;
                    bool isFirstPlastsPoint = false;

                    //Convert outValue to real X Y Z
                    Point_X = convertToDouble(outValue1[0].ToInt64(), outValue1[1].ToInt32());
                    Point_Y = convertToDouble(outValue1[2].ToInt64(), outValue1[3].ToInt32());
                    Point_Z = convertToDouble(outValue1[4].ToInt64(), outValue1[5].ToInt32());

                    BndObj.LastSelectedSectionItem.View.DrawConfirmedWaterPoint(Point_X, Point_Y, Point_Z, (IntPtr)BndObj.LastSelectedSectionItem.tag, outValue2);

                    outParam = outValue2[1].ToInt32();

                    // The toe point is flagged as a toe, not user-set and not on a boundary;
                    // isFirstPlastsPoint is passed by reference and starts at false.
                    WaterDrawerPoint wDr = new WaterDrawerPoint(Point_X, Point_Y, Point_Z, isOnBoundary: false, benchLineIndex: index, isSetByUser: false);
                    wDr.HashCode = outParam;
                    wDr.IsToePoint = true;

                    BndObj.LastSelectedSectionItem.Properties.WaterDrawerPoints.AddConfirmedValidPoint(wDr, ref isFirstPlastsPoint);
                }
            }
        }

        /// <summary>
        /// Convert number as two parts to one double number
        /// Because some types in BRep are int
        /// </summary>
        protected double convertToDouble(long intPrt, int fracPrt)
        {
            // The fraction is read as thousandths, so (12, 345) gives 12.345 and (12, 5) gives
            // 12.005.
            double power = 3;
            return intPrt + (fracPrt / Math.Pow(10, power));
        }

        private void DTextView_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
