/*
 * Settings window that hands one SelectionViewModel to its optimiser tab and that model's
 * ViewModel.Account to its account tab. The second constructor also gives the optimiser tab a
 * SectionItem as its selected slice. Both constructors set IsOpened to true, and nothing here sets
 * it back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window
    {

        public SelectionViewModel AppViewModelSettings { get; set; }
        public AccountViewModel AccountSettings { get; set; }
        public bool IsOpened { get; set; }
        public SettingsView(SelectionViewModel selectionViewModel)
        {
            InitializeComponent();

            AppViewModelSettings = selectionViewModel;
            AccountSettings = selectionViewModel.ViewModel.Account;
            OptimiserTab.BndObj = selectionViewModel;
            AccountTab.BndObj = AccountSettings;

            IsOpened = true;
        }
        /// <summary>
        /// Same wiring as the first constructor, plus the current section item, so the optimiser
        /// tab opens on that slice.
        /// </summary>
        public SettingsView(SelectionViewModel selectionViewModel, ViewModel.Application.Explorer.SectionItem currentSliceitem)
        {
            InitializeComponent();

            AppViewModelSettings = selectionViewModel;
            OptimiserTab.BndObj = selectionViewModel;
            OptimiserTab.SelectedSlice = currentSliceitem;
            AccountSettings = selectionViewModel.ViewModel.Account;
            AccountTab.BndObj = AccountSettings;

            IsOpened = true;
        }
        
        private void TabControl_SelectionChanged(object sender, ExecutedRoutedEventArgs e)
        {
        }
        private void OkCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void OkCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The OK command is enabled unconditionally, whatever the state of either tab.
            e.CanExecute = true;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
