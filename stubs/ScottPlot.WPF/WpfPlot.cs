// Stand-in for ScottPlot.WPF's WpfPlot control (the ScottPlot.WPF package is not served here).
// The drawing is done by the served ScottPlot package: Refresh renders Plot to an image shown in the control.
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    public class WpfPlot : UserControl
    {
        private readonly System.Windows.Controls.Image image = new System.Windows.Controls.Image();

        public ScottPlot.Plot Plot { get; } = new ScottPlot.Plot();

        public WpfPlot()
        {
            Content = image;
            SizeChanged += (s, e) => Refresh();
        }

        public void Refresh()
        {
            int width = (int)ActualWidth, height = (int)ActualHeight;
            if (width < 1 || height < 1)
                return;
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(Plot.GetImageBytes(width, height, ImageFormat.Png));
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
