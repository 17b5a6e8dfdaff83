/*
 * Selects the list-view item under the cursor as soon as the left mouse button goes down, so the
 * row is marked selected in the preview phase, before the list view's own handling of the click
 * runs.
 */
using MyLogger;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace JaltaRen.View.Frames
{
    public partial class ExpertFrame : Page
    {
        public ExpertFrame()
        {
            InitializeComponent();
        }

        private void LV_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listView = sender as System.Windows.Controls.ListView;
            if (listView == null)
            {
                return;
            }
            // The point is taken relative to the list view itself, because the hit test below runs
            // against that same element.
            Point pt = e.GetPosition((UIElement)sender);
            VisualTreeHelper.HitTest(listView, null,
                new HitTestResultCallback((HitTestResult hitTestResult) =>
                {
                    // Walks up from the hit visual through its visual parents until a ListViewItem
                    // turns up; Stop ends the hit test at the first item found, while Continue
                    // moves on to the next visual under the point.
                    for (UIElement element = hitTestResult.VisualHit as UIElement; element != null; element = VisualTreeHelper.GetParent(element) as UIElement)
                    {
                        ListViewItem item = element as ListViewItem;

                        if (item != null)
                        {
                            item.IsSelected = true;
                            return HitTestResultBehavior.Stop;
                        }
                    }

                    return HitTestResultBehavior.Continue;
                }),
                new PointHitTestParameters(pt)
            );
        }
    }
}
