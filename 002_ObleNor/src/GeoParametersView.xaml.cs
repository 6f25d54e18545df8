/*
 * Keeps the strength-model combo and its input fields in step with the rock properties of the
 * selected solid. Once loaded, it takes the SelectionViewModel from the data context and listens
 * for LastSelectedShape changes, then shows the fields of that shape's model. When the user picks
 * a combo item, the model is written back to the shape and the fields are updated. Before any
 * selection, the constructor leaves the fields of both models collapsed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for GeoParametersView.xaml: the rock properties of the selected solid
    /// (SelectionViewModel.LastSelectedShape.Properties). Its sibling for layers is
    /// SectionRockProperties.
    /// </summary>
    public partial class GeoParametersView : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public SelectionViewModel BndObj;

        public GeoParametersView()
        {
            InitializeComponent();
            // BndObj is still null here, so any SelectionChanged raised by setting the combo index
            // stores nothing.
            setStrengthModelVisibility(StrengthModel.None);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                BndObj = this.DataContext as SelectionViewModel;
                BndObj.PropertyChanged += LastSelectedShape_PropertyChanged;
            }
            else log.Error("GetTypeCant Load: SelectionViewModel");
        }

        private void LastSelectedShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names and shapes without properties leave the fields as they are.
            if (e.PropertyName == nameof(SelectionViewModel.LastSelectedShape) && BndObj.LastSelectedShape.Properties != null)
            {
                setStrengthModelVisibility(BndObj.LastSelectedShape.Properties.strengthModel);
            }
        }

        /// <summary>
        /// Shows the fields of the chosen strength model. Indices 1 and 2 must match the item
        /// order in the combo.
        /// </summary>
        private void setStrengthModelVisibility(StrengthModel def)
        {
            Visibility hoekBrown = def == StrengthModel.Hoek_Brown ? Visibility.Visible : Visibility.Collapsed;
            Visibility mohrCoulomb = def == StrengthModel.Mohr_Coulomb ? Visibility.Visible : Visibility.Collapsed;

            // Setting the index can raise Model_SelectionChanged, which maps it back to the same
            // model and stores it.
            this.Types.SelectedIndex = def == StrengthModel.Hoek_Brown ? 1 : def == StrengthModel.Mohr_Coulomb ? 2 : 0;
            this.Phi.Visibility = mohrCoulomb;
            this.Cohesion.Visibility = mohrCoulomb;
            this.DisturbanceFactor.Visibility = hoekBrown;
            this.Sigma_ci.Visibility = hoekBrown;
            this.Sigma3_max.Visibility = hoekBrown;
            this.m_i.Visibility = hoekBrown;
            this.GeologicalStrengthIndex.Visibility = hoekBrown;
        }

        /// <summary>
        /// Stores the chosen model on the selected solid; its layers copy it when they are built.
        /// </summary>
        private void Model_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BndObj != null && BndObj.LastSelectedShape.Properties != null)
            {
                // Index 0 or no selection (-1) stays None.
                StrengthModel model = StrengthModel.None;
                if (this.Types.SelectedIndex == 1) model = StrengthModel.Hoek_Brown;
                else if (this.Types.SelectedIndex == 2) model = StrengthModel.Mohr_Coulomb;

                BndObj.LastSelectedShape.Properties.strengthModel = model;
                // Both properties get the same model.
                BndObj.LastSelectedShape.Properties.MaterialPropertyType = model;
                setStrengthModelVisibility(model);
            }
        }
    }
}
