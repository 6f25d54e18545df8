/*
 * Code-behind for the rock-property panel of a section part, showing only the inputs that apply to
 * the part's bench definition and strength model. It finds its SelectionViewModel through
 * DataContext when loaded and listens for LastSelectedSectionPart changes. On each change it first
 * shows or hides whole groups by part name, then narrows the bench and material controls through
 * two visibility helpers. Picking a strength model in the Types combo box stores it on the part
 * and reruns the same helper, and a button copies one bench height to every sibling part.
 */
using ObleNor.ViewModel;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using ObleNor.ViewModel.Application;
using ObleNor.ViewModel.Application.Explorer;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SectionRockProperties.xaml
    /// </summary>
    public partial class SectionRockProperties : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Taken from DataContext in UserControl_Loaded. The handlers check it or rely on it being
        /// set by then.
        /// </summary>
        public SelectionViewModel BndObj;

        public SectionRockProperties()
        {
            InitializeComponent();
            this.Types.Text = "--Please Select---";
            this.Types.SelectedIndex = 0;
        }
        /// <summary>
        /// Subscribes to the view model here rather than in the constructor, because DataContext is
        /// only inherited once the control is in the tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                log.Debug("Geo Pareters Type:" + this.DataContext.GetType());
                BndObj = this.DataContext as SelectionViewModel;
                BndObj.PropertyChanged += LastSelectedSectionPart_PropertyChanged;
            }
            else log.Error("GetTypeCant Load: Explorer");
        }

        /// <summary>
        /// Reacts only to LastSelectedSectionPart changes where the new part has Properties; all
        /// other property names are ignored.
        /// </summary>
        private void LastSelectedSectionPart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            log.Debug(sender);
            log.Debug(e);

            if (e.PropertyName == nameof(SelectionViewModel.LastSelectedSectionPart) && BndObj.LastSelectedSectionPart.Properties != null)
            {
                string name = BndObj.LastSelectedSectionPart.Name;
                // Parts named with the Water_ or Boundary_ prefix get no bench or material inputs.
                // Returning early skips the helper calls that would otherwise make some of them
                // visible again.
                if (name.StartsWith("Water_") || name.StartsWith("Boundary_"))
                {
                    // Hide bench controls for boundary/water parts
                    BenchFaceAngle.Visibility = System.Windows.Visibility.Collapsed;
                    MinBeamWidth.Visibility = System.Windows.Visibility.Collapsed;
                    NumberOfBenches.Visibility = System.Windows.Visibility.Collapsed;
                    BenchHeight.Visibility = System.Windows.Visibility.Collapsed;
                    SetAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                    BenchWarning.Visibility = System.Windows.Visibility.Collapsed;

                    // Material properties (unit weight, strength model, cohesion, etc.)
                    UnitWeight.Visibility = System.Windows.Visibility.Collapsed;
                    Types.Visibility = System.Windows.Visibility.Collapsed;
                    Phi.Visibility = System.Windows.Visibility.Collapsed;
                    Cohesion.Visibility = System.Windows.Visibility.Collapsed;
                    DisturbanceFactor.Visibility = System.Windows.Visibility.Collapsed;
                    Sigma_ci.Visibility = System.Windows.Visibility.Collapsed;
                    Sigma3_max.Visibility = System.Windows.Visibility.Collapsed;
                    m_i.Visibility = System.Windows.Visibility.Collapsed;
                    GeologicalStrengthIndex.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }

                // Show bench and material controls for regular strat units
                BenchFaceAngle.Visibility = System.Windows.Visibility.Visible;
                MinBeamWidth.Visibility = System.Windows.Visibility.Visible;
                NumberOfBenches.Visibility = System.Windows.Visibility.Visible;
                BenchHeight.Visibility = System.Windows.Visibility.Visible;
                SetAllBtn.Visibility = System.Windows.Visibility.Visible;
                BenchWarning.Visibility = System.Windows.Visibility.Visible;
                UnitWeight.Visibility = System.Windows.Visibility.Visible;
                Types.Visibility = System.Windows.Visibility.Visible;

                log.Debug("LastSelectedSectionPart_PropertyChanged RockProperties.xaml.cs");


                setBenchDefVisibility(BndObj.LastSelectedSectionPart.Properties.benchDef);
                setStrengthModelVisibility(BndObj.LastSelectedSectionPart.Properties.strengthModel);
            }
        }

        /// <summary>
        /// Writes def back onto the current part before updating controls; from the
        /// property-changed handler this is the part's own value. BenchNumber shows only the bench
        /// count. BenchHeight shows the height field and the set-all button. Any other value hides
        /// both inputs and shows the warning.
        /// </summary>
        private void setBenchDefVisibility(BenchDef def)
        {
            BndObj.LastSelectedSectionPart.Properties.benchDef = def;
            log.Debug(string.Format("Updating Visibilitiees {0}", def));
            switch (def)
            {
                case BenchDef.BenchNumber:
                    this.NumberOfBenches.Visibility = System.Windows.Visibility.Visible;
                    this.BenchHeight.Visibility = System.Windows.Visibility.Collapsed;
                    this.SetAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                    this.BenchWarning.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case BenchDef.BenchHeight:
                    this.NumberOfBenches.Visibility = System.Windows.Visibility.Collapsed;
                    this.BenchHeight.Visibility = System.Windows.Visibility.Visible;
                    this.SetAllBtn.Visibility = System.Windows.Visibility.Visible;
                    this.BenchWarning.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    this.NumberOfBenches.Visibility = System.Windows.Visibility.Collapsed;
                    this.BenchHeight.Visibility = System.Windows.Visibility.Collapsed;
                    this.SetAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                    this.BenchWarning.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// Each model selects a fixed Types index: 0 for None or unknown values, 1 for Hoek_Brown
        /// and 2 for Mohr_Coulomb. These positions must match the item texts that
        /// Model_SelectionChanged compares, or a reselection would store a different model.
        /// </summary>
        private void setStrengthModelVisibility(StrengthModel def)
        {
            log.Debug(string.Format("Updating Visibilitiees {0}", def));
            switch (def)
            {
                // None shares the default branch, so any unlisted enum value also resets to the
                // placeholder and hides every parameter field.
                case StrengthModel.None:
                default:
                    this.Types.Text = "--Please Select---";
                    this.Types.SelectedIndex = 0;
                    this.Phi.Visibility = System.Windows.Visibility.Collapsed;
                    this.Cohesion.Visibility = System.Windows.Visibility.Collapsed;
                    this.DisturbanceFactor.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sigma_ci.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sigma3_max.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_i.Visibility = System.Windows.Visibility.Collapsed;
                    this.GeologicalStrengthIndex.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case StrengthModel.Hoek_Brown:
                    this.Types.SelectedIndex = 1;
                    this.Phi.Visibility = System.Windows.Visibility.Collapsed;
                    this.Cohesion.Visibility = System.Windows.Visibility.Collapsed;
                    this.DisturbanceFactor.Visibility = System.Windows.Visibility.Visible;
                    this.Sigma_ci.Visibility = System.Windows.Visibility.Visible;
                    this.Sigma3_max.Visibility = System.Windows.Visibility.Visible;
                    this.m_i.Visibility = System.Windows.Visibility.Visible;
                    this.GeologicalStrengthIndex.Visibility = System.Windows.Visibility.Visible;
                    break;
                case StrengthModel.Mohr_Coulomb:
                    this.Types.SelectedIndex = 2;
                    this.Phi.Visibility = System.Windows.Visibility.Visible;
                    this.Cohesion.Visibility = System.Windows.Visibility.Visible;
                    this.DisturbanceFactor.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sigma_ci.Visibility = System.Windows.Visibility.Collapsed;
                    this.Sigma3_max.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_i.Visibility = System.Windows.Visibility.Collapsed;
                    this.GeologicalStrengthIndex.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }


        /// <summary>
        /// Rebuilds the model from the selected item's text. Setting Types.SelectedIndex in
        /// setStrengthModelVisibility can lead back here. This settles because the recomputed model
        /// maps to the index already selected.
        /// </summary>
        private void Model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null)
            {
                ComboBoxItem cbi = (sender as ComboBox).SelectedItem as ComboBoxItem;
                log.Debug(cbi);

                // Reset first, so the placeholder, a null selection or any unmatched text ends as
                // None.
                BndObj.LastSelectedSectionPart.Properties.strengthModel = StrengthModel.None;

                if (cbi != null && cbi.Content.Equals("Hoek Brown"))
                {
                    BndObj.LastSelectedSectionPart.Properties.strengthModel = StrengthModel.Hoek_Brown;
                }
                else if (cbi != null && cbi.Content.Equals("Mohr Coulomb"))
                {
                    BndObj.LastSelectedSectionPart.Properties.strengthModel = StrengthModel.Mohr_Coulomb;
                }
                setStrengthModelVisibility(BndObj.LastSelectedSectionPart.Properties.strengthModel);
            }

        }


        /// <summary>
        /// Copies the current part's bench height into every item of its parent, including the part
        /// itself. For example, a height of 15 on one part sets all of its siblings to 15. The cast
        /// throws if a sibling is not a SectionPart.
        /// </summary>
        private void SetAllBtn_Click(object sender, RoutedEventArgs e)
        {
            double newVal = BndObj.LastSelectedSectionPart.Properties.BenchHeight.GetValue();
            foreach (var item in this.BndObj.LastSelectedSectionPart.Parent.Items)
            {
                ((SectionPart)item).Properties.BenchHeight.Value = newVal;
            }
        }

        /// <summary>
        /// Same Enter-to-drop-focus behaviour as the optimiser panel's handler.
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
