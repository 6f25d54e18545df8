/*
 * Dialog that checks a username against the shared account view model and records whether it was
 * accepted, closing itself on success.
 */
using ObleNor.ViewModel.Application;
using ObleNor.ViewModel.Application.Explorer;
using System.Windows;
using System.Runtime.ConstrainedExecution;
using System.Windows.Controls;
using System.Windows.Media;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using ComboBox = System.Windows.Controls.ComboBox;
using CheckBox = System.Windows.Controls.CheckBox;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for SimulationUserSelect.xaml
    /// </summary>
    public partial class SimulationUserSelect : Window
    {
        public SimulationSliceViewModel SimulationSliceVM { get; set; }
        public AccountViewModel AccountVM { get; set; }
        public bool UsernameIsSet { get; set; }

        /// <summary>
        /// Reuses the explorer view model's Account or creates and stores one, so this dialog and
        /// later readers share one instance.
        /// </summary>
        public SimulationUserSelect(SimulationSliceViewModel SelectedSimulationSlice)
        {
            this.SimulationSliceVM = SelectedSimulationSlice;

            if (this.SimulationSliceVM.SimulationProject.Explorer.ViewModel.Account != null)
            {
                this.AccountVM = SimulationSliceVM.SimulationProject.Explorer.ViewModel.Account;
            }
            else
            {
                this.SimulationSliceVM.SimulationProject.Explorer.ViewModel.Account = new AccountViewModel();
                this.AccountVM = SimulationSliceVM.SimulationProject.Explorer.ViewModel.Account;
            }

            // Assigned before InitializeComponent, so the XAML bindings see the account as soon as
            // they are created.
            this.DataContext = AccountVM;

            InitializeComponent();
        }

        /// <summary>
        /// On a successful check the checked name becomes the account's Username and the dialog
        /// closes. On failure it stays open with UsernameIsSet false for the caller to read.
        /// </summary>
        private void CheckUsername_Click(object sender, RoutedEventArgs e)
        {
            if (this.AccountVM.CheckUsername())
            {
                this.AccountVM.Username.Value = this.AccountVM.UsernameToCheck.Value;
                UsernameIsSet = true;
                this.Close();
            }
            else this.UsernameIsSet = false;
        }


    }
}
