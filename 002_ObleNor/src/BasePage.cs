/*
 * Generic WPF page base whose type parameter is not used by any of its code.
 */
using System.Windows;
using System.Windows.Controls;
using ObleNor.ViewModel.Input;
using ObleNor.ViewModel.Input.Base;

namespace ObleNor
{
    public class BasePage<VM> : Page
    {
        public BasePage() : base()
        {
        }
    }
}
