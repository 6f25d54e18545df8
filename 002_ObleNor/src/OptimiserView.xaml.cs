/*
 * Code-behind for a panel that picks a cross-section slice and edits two of its optimiser
 * settings, a start profile and a power-fit type. Opening the slice drop-down rebuilds its entries
 * from the "Cross-Sections" group of the last selected project. Picking an entry makes that slice
 * the shared last selected item and last selected section item in BndObj. It then moves the two
 * setting combo boxes to the slice's stored values. When those boxes change, their handlers write
 * the chosen text back into whichever section item is current at that moment, so BndObj must be
 * set by outside code before the user interacts.
 */
using ObleNor.ViewModel.Application;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for OptimiserView.xaml
    /// </summary>
    public partial class OptimiserView : UserControl
    {
        /// <summary>
        /// One logger per class, named after the declaring type found by reflection at type
        /// initialisation.
        /// </summary>
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Ends up referring to the XAML-created SlopeProfile box, so outside code can reach it
        /// through this public field.
        /// </summary>
        public ComboBox refSlopeProfile;
        public ObservableCollection<ComboBoxItem> cbItems { get; set; }
        public SelectionViewModel BndObj { get; set; }

        /// <summary>
        /// Write-only entry point for outside code to push a slice in: the slice's name becomes a
        /// new drop-down entry and is selected. The property panels and both setting boxes are then
        /// shown and enabled, mirroring what a manual pick does.
        /// </summary>
        public SectionItem SelectedSlice
        {
            set
            {
                var newItem = new ComboBoxItem
                {
                    Content = value.Name.ToString()
                };

                this.SlicesComboBox.Items.Add(newItem);
                this.SlicesComboBox.SelectedItem = newItem;

                this.DataContext = BndObj;
                this.PropertiesColumn1.Visibility = Visibility.Visible;
                this.PropertiesColumn2.Visibility = Visibility.Visible;

                this.PowerFitType.IsEnabled = true;
                this.SlopeProfile.IsEnabled = true;
            }
        }


        public OptimiserView()
        {
            InitializeComponent();

            cbItems = new ObservableCollection<ComboBoxItem>();
            var newItem = new ComboBoxItem
            {
                Content = "--- Please Select ---",
            };

            cbItems.Add(newItem);

            refSlopeProfile = new ComboBox();

            // Replaces the box created on the previous line, so only the XAML instance is kept.
            refSlopeProfile = this.SlopeProfile;
        }


        /// <summary>
        /// Returns the Items collection of the project separator whose header text is exactly
        /// "Cross-Sections", not a copy of it. If several separators match, the last one wins. If
        /// there is no project or no match, the result is a new empty collection.
        /// </summary>
        private ObservableCollection<OCCTItem> GetSlices()
        {
            var xsectionItems = new ObservableCollection<OCCTItem>();

            if (BndObj.ViewModel.SelectionViewModel.LastSelectedProject != null)
            {
                ObservableCollection<TypeSeporatorItem> projectItems = BndObj.ViewModel.SelectionViewModel.LastSelectedProject.Items;

                if (projectItems.Count > 0 && projectItems != null)
                {
                    foreach (TypeSeporatorItem tempItem in projectItems)
                    {
                        if (tempItem.Header.ToString() == "Cross-Sections")
                        {
                            xsectionItems = tempItem.Items;
                        }
                    }
                }
            }

            return xsectionItems;
        }

        /// <summary>
        /// Refills the slice list each time it opens, so slices added to the project since the last
        /// opening appear. Entries carry only header text, which SlicesComboBox_SelectionChanged
        /// later matches back to slices.
        /// </summary>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            bool dropDownOpened = this.SlicesComboBox.IsDropDownOpen;

            if (dropDownOpened)
            {
                if (BndObj.ViewModel.SelectionViewModel.LastSelectedProject != null)
                {
                    ObservableCollection<TypeSeporatorItem> projectItems = BndObj.ViewModel.SelectionViewModel.LastSelectedProject.Items;

                    if (projectItems.Count > 0 && projectItems != null)
                    {
                        ObservableCollection<OCCTItem> slices = new ObservableCollection<OCCTItem>();
                        slices = GetSlices();
                        // Clearing happens before the count check, so an empty Cross-Sections
                        // group leaves the list empty rather than stale.
                        this.SlicesComboBox.Items.Clear();

                        if (slices.Count > 0)
                        {
                            foreach (OCCTItem tempSlice in slices)
                            {
                                var newItem = new ComboBoxItem
                                {
                                    Content = tempSlice.Header.ToString()
                                };
                                this.SlicesComboBox.Items.Add(newItem);
                            }
                        }
                    }

                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void LastSelectedSectionItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }



        /// <summary>
        /// Selects the first item whose content is a string equal to updateValue. Items with
        /// non-string content yield null from the cast and never match. If nothing matches, the
        /// current selection is left as it was.
        /// </summary>
        private void UpdateCbBoxSelectedItem(SectionItem sliceSectionItem, ComboBox updateThisCB, string updateValue)
        {
            foreach (ComboBoxItem cbi in updateThisCB.Items)
            {
                /* Ran to an issue where teh content is not string, its an header or a clone when
                 * I select a slice. This casting is just the proper way to compare as string
                 * ref: https://stackoverflow.com/questions/19353167/how-to-compare-object-of-type-dynamic-to-string#:~:text=Dynamic%20will%20check%20at%20runtime,object%20to%20the%20string%20method.*/
                if ((cbi.Content as string) == updateValue)
                {
                    updateThisCB.SelectedItem = cbi;
                    break;
                }
            }
        }

        /// <summary>
        /// Index 0 is the placeholder entry, so a slice with no stored value shows the placeholder.
        /// The selection handlers below ignore index 0, which keeps the empty stored value
        /// unchanged.
        /// </summary>
        private void UpdateComboboxes(SectionItem sliceSectionItem)
        {
            //update start profile
            //if there is a stored start profile, update 
            if (sliceSectionItem.SliceSettings.OptimiserSettings.StartProfile.Value != "")
            {
                this.UpdateCbBoxSelectedItem(sliceSectionItem, this.SlopeProfile, sliceSectionItem.SliceSettings.OptimiserSettings.StartProfile.Value);
            }
            else
            {
                this.SlopeProfile.SelectedIndex = 0;
            }


            if (sliceSectionItem.SliceSettings.OptimiserSettings.PowerFitType.Value != "")
            {
                this.UpdateCbBoxSelectedItem(sliceSectionItem, this.PowerFitType, sliceSectionItem.SliceSettings.OptimiserSettings.PowerFitType.Value);
            }
            else
            {
                this.PowerFitType.SelectedIndex = 0;
            }


        }

        /// <summary>
        /// Maps the chosen text back to a slice by comparing it with each header. With duplicate
        /// headers every match runs in turn, and the last one stays current. The cast to
        /// SectionItem throws if a matching slice is of another type.
        /// </summary>
        private void SlicesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //loop throug all the slices
            //find which one was selected
            if (BndObj != null)
            {
                ComboBoxItem cbi = SlicesComboBox.SelectedItem as ComboBoxItem;

                if (cbi != null)
                {
                    //iterate through all slices in Cross-Sections, select a slice when it has been selected
                    var xSections = new ObservableCollection<OCCTItem>();
                    xSections = GetSlices();

                    foreach (OCCTItem tempSlice in xSections)
                    {
                        if (cbi.Content.Equals(tempSlice.Header.ToString()))
                        {
                            //update the selected section index
                            this.BndObj.ViewModel.SelectionViewModel.LastSelectedItem = tempSlice;
                            // Set before UpdateComboboxes, because moving the setting boxes fires
                            // their selection handlers, which write into LastSelectedSectionItem.
                            // Doing it in the other order would write the new slice's values into
                            // the previous slice.
                            this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem = (SectionItem)tempSlice;

                            SectionItem sliceSectionItem = (SectionItem)tempSlice;
                            UpdateComboboxes(sliceSectionItem);

                            this.DataContext = BndObj;
                            this.PropertiesColumn1.Visibility = Visibility.Visible;
                            this.PropertiesColumn2.Visibility = Visibility.Visible;

                            this.PowerFitType.IsEnabled = true;
                            this.SlopeProfile.IsEnabled = true;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Stores the picked entry's text as the current section item's StartProfile. Only indices
        /// 1 and 2 are stored. The placeholder at 0 and any other index leave the stored value
        /// alone. Reselecting the stored value through UpdateComboboxes writes back the same text.
        /// </summary>
        private void SlopeProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null)
            {
                string title = ((ComboBoxItem)this.SlopeProfile.SelectedItem).Content.ToString();

                switch (this.SlopeProfile.SelectedIndex)
                {
                    case 0:
                        //nothing should happen
                        break;
                    case 1:
                        this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem.SliceSettings.OptimiserSettings.StartProfile.Value = title;
                        break;
                    case 2:
                        this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem.SliceSettings.OptimiserSettings.StartProfile.Value = title;
                        break;
                    default:
                        //nothing should happen
                        break;
                }
            }
        }

        /// <summary>
        /// Same scheme as SlopeProfile_SelectionChanged, applied to the PowerFitType setting.
        /// </summary>
        private void PowerFitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null)
            {
                string title = ((ComboBoxItem)this.PowerFitType.SelectedItem).Content.ToString();

                switch (this.PowerFitType.SelectedIndex)
                {
                    case 0:
                        //nothing should happen
                        break;
                    case 1:
                        this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem.SliceSettings.OptimiserSettings.PowerFitType.Value = title;
                        break;
                    case 2:
                        this.BndObj.ViewModel.SelectionViewModel.LastSelectedSectionItem.SliceSettings.OptimiserSettings.PowerFitType.Value = title;
                        break;
                    default:
                        //nothing should happen
                        break;
                }
            }
        }

        /// <summary>
        /// On Enter in a control whose runtime type is named exactly LabelTextBox, focus is removed
        /// from both its focus scope and the keyboard. Anything that reacts to losing focus, such
        /// as a binding updated on LostFocus, then runs without the user clicking elsewhere. The
        /// name check means subclasses with other names are not matched.
        /// </summary>
        protected void OnKeyDownHandler_Enter(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return && e.Source.GetType().Name == "LabelTextBox")
            {
                var txtBox = e.Source as LabelTextBox;

                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(txtBox), null);
                Keyboard.ClearFocus();
            }
        }
    }
}
