using System.Windows;
using System.Windows.Controls;

namespace ObleNor
{
    /// <summary>
    /// Interaction logic for BenchDefView.xaml
    /// </summary>
    public partial class BenchDefView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the view holds an empty grid.
        /// </summary>
        public BenchDefView()
        {
            InitializeComponent();
        }
    }
}
