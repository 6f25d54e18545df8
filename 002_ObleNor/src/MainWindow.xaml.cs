using System.Windows;
using System.Windows.Input;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. It owns the one ApplicationViewModel and runs the
    /// IECommands of the menu.
    /// </summary>
    public partial class MainWindow : Window
    {
        public ApplicationViewModel BndObj { get; }

        public MainWindow()
        {
            // Created first, because the command bindings may already ask for it while the
            // window is built.
            BndObj = new ApplicationViewModel();
            InitializeComponent();
            DataContext = BndObj;
        }

        private void New_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BndObj.Explorer.NewProject();
        }

        private void Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BndObj.Explorer.OpenProject();
        }

        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BndObj.Explorer.GetSelected().Save();
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BndObj.Explorer.GetSelected().SaveAs();
        }

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            BndObj.Explorer.RemoveProject();
        }

        /// <summary>
        /// Save, Save As and Close need a project: GetSelected throws when there is none.
        /// </summary>
        private void ProjectExists_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = BndObj.Explorer.Items.Count > 0;
        }

        private void Quit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void Settings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SettingsView settingsView = new SettingsView(BndObj.SelectionViewModel);
            settingsView.ShowDialog();
        }
    }
}
