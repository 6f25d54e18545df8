/*
 * Hosts the project display panel: once loaded, it takes a traceParameters object from its
 * DataContext and gives that object's SelectionViewModel to the OptimalProperties, SliceProperties
 * and PitWallManager child controls. A left click maps the vertical mouse position over
 * BndObj.TreeViewColumns into one of four equal bands. It then scrolls the matching parameter
 * section into view and records the chosen list-view type on the SelectionViewModel. The other
 * handlers collapse optional sections when the left grid loads, write encoding and folder metadata
 * to debug output, and drop focus from a LabelTextBox on Return. BndObj stays null until
 * UserControl_Loaded runs with a non-null DataContext, and both the click handler and the
 * load-data handler read through it.
 */
using ObleNor.ViewModel.Application.Explorer;
using System.Windows;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleNor
{
    public partial class DisplayProjects : UserControl
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public traceParameters BndObj;

        public DisplayProjects()
        {
            InitializeComponent();
        }
        

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {  
            if (this.DataContext != null)
            {
                BndObj = this.DataContext as traceParameters;
                // The handler attached here only logs, so property changes on the traceParameters
                // object refresh nothing in this control.
                BndObj.PropertyChanged += BndObj_PropertiesChanged;
                OptimalProperties.DataContext = BndObj.ViewModel.SelectionViewModel;
                SliceProperties.DataContext = BndObj.ViewModel.SelectionViewModel;
                PitWallManager.DataContext = BndObj.ViewModel.SelectionViewModel;
            }
            else
            {
                log.Error("GetTypeCant Load: Explorer");
            }
        }

        private void BndObj_PropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            log.Info("DialogViewProperties PropertiesChanged");
        }

        protected void OnKeyDownHandler_Enter(object sender, KeyEventArgs e)
        {
            // Return clears both the logical focus inside the text box's focus scope and the
            // keyboard focus, so the LabelTextBox stops being edited.
            if (e.Key == Key.Return)
            {
                LabelTextBox ltb = e.Source as LabelTextBox;
                if (ltb.IsFocused == true)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(ltb), null);
                    Keyboard.ClearFocus();
                }
            }
            
        }

        private void LeftGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // PitWallManager hides both crest display elements, FilterDataParams hides
            // FilterParams and CarbuildDataParams hides CarbuildParams; nothing here makes them
            // visible again.
            if (PitWallManager != null)
            {
                DisplayCrest.Visibility = Visibility.Collapsed;
                DisplayCrestTitle.Visibility= Visibility.Collapsed;
            }

            if (FilterDataParams != null)
            {
                FilterParams.Visibility = Visibility.Collapsed;
            }

            if(CarbuildDataParams != null)
            {
                CarbuildParams.Visibility = Visibility.Collapsed;
            }
        }

        private void LoadData_Click(object sender, RoutedEventArgs e)
        {
            // This is diagnostic only: the encoding of the last selected project and its folder's
            // TopOfBench metadata go to debug output, and no state changes.
            EncodingType e1 = ObleNor.ViewModel.Encoding.getEncoding2(BndObj.ViewModel.SelectionViewModel.LastSelectedProject);
            System.Diagnostics.Debug.WriteLine("File Encoding: " + e1);

            IFolder folder = BndObj.ViewModel.SelectionViewModel.LastSelectedProject.Folder;
            if (folder != null)
            {
                string meta = folder.getFolderDataFromMeta("TopOfBench");
                System.Diagnostics.Debug.WriteLine("File Encoding: " + meta);
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point mousePos = e.GetPosition(BndObj.TreeViewColumns);
            // The tree view's height is split into four equal bands; for a height of 400 the bands
            // start at 0, 100, 200 and 300, so Y = 150 selects the pit wall section and stores
            // type "2".
            double normalisedHeight = BndObj.TreeViewColumns.ActualHeight / 4;
            double quarterHeight0 = 0 * normalisedHeight;
            double quarterHeight1 = 1 * normalisedHeight;
            double quarterHeight2 = 2 * normalisedHeight;
            double quarterHeight3 = 3 * normalisedHeight;

            // Each band stores its own type code, first band 0, second 2, third 1, fourth 3, and
            // every band sets ListViewComboBoxChanged to true after the code.
            if (mousePos.Y >= quarterHeight0 && mousePos.Y < quarterHeight1)
            {
                //Optimizer Parameters
                OptimalProperties.BringIntoView();
                if (BndObj != null) { BndObj.ViewModel.SelectionViewModel.LastSelectedListViewComboBoxType = "0"; BndObj.ViewModel.SelectionViewModel.ListViewComboBoxChanged = true; }
            }
            else if (mousePos.Y >= quarterHeight1 && mousePos.Y < quarterHeight2)
            {
                //Pit Wall Parameters
                PitWallManager.BringIntoView();
                if (BndObj != null) { BndObj.ViewModel.SelectionViewModel.LastSelectedListViewComboBoxType = "2"; BndObj.ViewModel.SelectionViewModel.ListViewComboBoxChanged = true; }
            }
            else if (mousePos.Y >= quarterHeight2 && mousePos.Y < quarterHeight3)
            {
                //Filter Parameters
                FilterParams.BringIntoView();
                if (BndObj != null) { BndObj.ViewModel.SelectionViewModel.LastSelectedListViewComboBoxType = "1"; BndObj.ViewModel.SelectionViewModel.ListViewComboBoxChanged = true; }
            }
            else
            {
                //Carbuild Parameters
                CarbuildParams.BringIntoView();
                // This branch is reached for Y at or past three quarters of the height and also
                // for negative Y, since all three earlier range checks fail then.
                if (BndObj != null) { BndObj.ViewModel.SelectionViewModel.LastSelectedListViewComboBoxType = "3"; BndObj.ViewModel.SelectionViewModel.ListViewComboBoxChanged = true; }
            }
        }
    }
}
