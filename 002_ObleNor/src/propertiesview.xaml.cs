/*
 * Chooses which of four property panels to show from the type of the object last selected in the
 * explorer. On load, the DataContext is cast to Explorer and the view subscribes to
 * PropertyChanged on the explorer's selection view model. Each notification reads
 * LastSelectedObjectType and passes it to setDisplayed, which collapses or reveals the panels. All
 * panels start collapsed, and each case makes at most one of them visible.
 */
using ObleNor.ViewModel.Application.Explorer;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for PropertiesView.xaml
    /// </summary>
    public partial class PropertiesView : UserControl
    {
        public Explorer BndObj;
        private string oldDisplayedObject;
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public PropertiesView()
        {
            InitializeComponent();
            myGeoParametersView.Visibility = Visibility.Collapsed;
            myPitWallParemeters.Visibility = Visibility.Collapsed;
            mySectionRockProperties.Visibility = Visibility.Collapsed;
            myProjectProperties.Visibility= Visibility.Collapsed;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // The subscription depends on DataContext already being set when Loaded fires; with a
            // null context the event is only logged and every panel stays collapsed.
            if (DataContext != null)
            {
                BndObj = DataContext as Explorer;
                BndObj.ViewModel.SelectionViewModel.PropertyChanged += LastSelectedItem_PropertyChanged;
            }else {
                log.Error("Cant Load as ExplorerViewModel");
            }
        }

        /// <summary>
        /// Runs on every PropertyChanged from the selection model regardless of e.PropertyName, so
        /// a change to any property re-evaluates which panel is visible.
        /// </summary>
        private void LastSelectedItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            log.Debug(sender.GetType());
            log.Info("Update Displayed Properties, PropertiesView: " + BndObj.ViewModel.SelectionViewModel.LastSelectedObjectType.ToString());
            setDisplayed(BndObj.ViewModel.SelectionViewModel.LastSelectedObjectType);

        }

        /// <summary>
        /// Each case sets all four panels explicitly, so the result does not depend on the previous
        /// selection. For example, selecting a Rock shows myGeoParametersView and collapses the
        /// other three.
        /// </summary>
        private void setDisplayed(ObjectType diplayedProperties) {
            switch (diplayedProperties)
            {
                case ObjectType.SectionItem:
                    log.Info("Showing Section Item Properties");
                    myGeoParametersView.Visibility = Visibility.Collapsed;
                    myPitWallParemeters.Visibility = Visibility.Visible;
                    mySectionRockProperties.Visibility = Visibility.Collapsed;
                    myProjectProperties.Visibility = Visibility.Collapsed;
                    break;

                case ObjectType.SectionPart:
                    log.Info("Showing Section Part Properties");
                    myGeoParametersView.Visibility = Visibility.Collapsed;
                    myPitWallParemeters.Visibility = Visibility.Collapsed;
                    mySectionRockProperties.Visibility = Visibility.Visible;
                    myProjectProperties.Visibility = Visibility.Collapsed;
                    break;

                case ObjectType.Rock:
                    log.Info("Showing RockProperties");
                    myGeoParametersView.Visibility = Visibility.Visible;
                    myPitWallParemeters.Visibility = Visibility.Collapsed;
                    mySectionRockProperties.Visibility = Visibility.Collapsed;
                    myProjectProperties.Visibility = Visibility.Collapsed;
                    break;

                // The Project panel is shown without the log line that the other visible cases
                // write.
                case ObjectType.Project:
                    myGeoParametersView.Visibility = Visibility.Collapsed;
                    myPitWallParemeters.Visibility = Visibility.Collapsed;
                    mySectionRockProperties.Visibility = Visibility.Collapsed;
                    myProjectProperties.Visibility = Visibility.Visible;
                    break;

                // BoundarySurface changes nothing, so whichever panel the previous selection
                // showed stays visible.
                case ObjectType.BoundarySurface:
                    break;

                // Any other object type hides all four panels.
                default:
                    myGeoParametersView.Visibility = Visibility.Collapsed;
                    myPitWallParemeters.Visibility = Visibility.Collapsed;
                    mySectionRockProperties.Visibility = Visibility.Collapsed;
                    myProjectProperties.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
