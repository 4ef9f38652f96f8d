/*
 * Shows the selected clip and lets the user pan, zoom and rotate it through gesture handlers that
 * edit the page's transform. A tap resets only the offset, a double tap only the scale, and a hold
 * resets offset, scale and rotation. Pinches are measured from the values captured when the pinch
 * starts, so each delta replaces the previous one instead of adding to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace DrateDor
{
    public partial class DetailsPage : PhoneApplicationPage
    {
        public DetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // With no selected clip the page keeps whatever DataContext it already had.
            if (App.SelectedClip != null)
            {
                DataContext = App.SelectedClip;
            }
        }

        private double initialAngle;
        private double initialScale;

        private void OnTap(object sender, GestureEventArgs e)
        {
            transform.TranslateX = transform.TranslateY = 0;
        }

        private void OnDoubleTap(object sender, GestureEventArgs e)
        {
            transform.ScaleX = transform.ScaleY = 1;
        }

        private void OnHold(object sender, GestureEventArgs e)
        {
            transform.TranslateX = transform.TranslateY = 0;
            transform.ScaleX = transform.ScaleY = 1;
            transform.Rotation = 0;
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            transform.TranslateX += e.HorizontalChange;
            transform.TranslateY += e.VerticalChange;
        }

        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            initialAngle = transform.Rotation;
            // Only ScaleX is captured because every assignment in this class sets ScaleX and
            // ScaleY together.
            initialScale = transform.ScaleX;
        }

        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            transform.Rotation = initialAngle + e.TotalAngleDelta;
            // For example, a scale of 2 at pinch start and a distance ratio of 1.5 gives a scale
            // of 3.
            transform.ScaleX = transform.ScaleY = initialScale * e.DistanceRatio;
        }
    }
}
