/*
 * Hosts an account panel backed by an AccountViewModel that the constructor creates but that
 * becomes the DataContext only when the control loads. Its two buttons forward to that model's
 * configure and check methods, and pressing Return inside a LabelTextBox drops keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for AccountView.xaml
    /// </summary>
    public partial class AccountView : UserControl
    {
        public AccountViewModel BndObj { get; set; }

        public AccountView()
        {
            InitializeComponent();
            BndObj = new AccountViewModel();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = BndObj;
        }

        private void ConfigureAccount_Click(object sender, RoutedEventArgs e)
        {
            BndObj.ConfigureProfile();
        }
        
        private void CheckAccount_Click(object sender, RoutedEventArgs e)
        {
            BndObj.CheckProfile();
        }

        protected void OnKeyDownHandler_Enter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The match is on the exact runtime class name, so a subclass of LabelTextBox does
                // not take this path.
                if (e.Source.GetType().Name.ToString() == "LabelTextBox")
                {
                    LabelTextBox itemControl = e.Source as LabelTextBox;
                    // Logical focus in the element's focus scope is cleared first, then keyboard
                    // focus, so the text box fully loses focus.
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(itemControl), null);
                    Keyboard.ClearFocus();
                }
            }
        }
    }
}
