/*
 * Shows a window titled from the cache, labels its axes with the cached field names, and draws the
 * cached data into chartImage.
 */
using System.Windows;
using ChartImage;
using ViewerCache;

namespace ShowJSFFile
{
    public partial class ChartViewer : Window
    {
        public ChartViewer(ViewDataCache dataCache)
        {
            // Must run first, so that the named XAML elements used below exist.
            InitializeComponent();
            Title = dataCache.getTitle();
            xFieldName.Text = dataCache.getXFieldName();
            yFieldName.Text = dataCache.getYFieldName();
            DrawChartImage chart = new DrawChartImage();
            chart.CreatePlotBitmap(chartImage);
            chart.DrawDataImage(chartImage, dataCache);
        }
    }
}
