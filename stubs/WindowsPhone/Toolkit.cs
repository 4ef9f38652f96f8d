// Stand-in for the Windows Phone Toolkit (Microsoft.Phone.Controls.Toolkit): the transition frame and the
// gesture listener that the GestureService attaches to an element.
using System;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class GestureEventArgs : EventArgs
    {
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double HorizontalChange { get; internal set; }

        public double VerticalChange { get; internal set; }
    }

    public class PinchStartedGestureEventArgs : GestureEventArgs
    {
    }

    public class PinchGestureEventArgs : GestureEventArgs
    {
        public double DistanceRatio { get; internal set; }

        public double TotalAngleDelta { get; internal set; }
    }

    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> Tap;

        public event EventHandler<GestureEventArgs> DoubleTap;

        public event EventHandler<GestureEventArgs> Hold;

        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;

        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;

        public event EventHandler<PinchGestureEventArgs> PinchDelta;

        /// <summary>The user's fingers on the element: a drag by (first, second), a pinch to the distance ratio
        /// first turned by second degrees.</summary>
        internal void OnGesture(string gesture, double first, double second)
        {
            switch (gesture)
            {
                case "tap":
                    Tap?.Invoke(this, new GestureEventArgs());
                    break;
                case "doubletap":
                    DoubleTap?.Invoke(this, new GestureEventArgs());
                    break;
                case "hold":
                    Hold?.Invoke(this, new GestureEventArgs());
                    break;
                // Raises DragDelta alone, and a pinch raises PinchStarted and one PinchDelta; the
                // toolkit also raises DragStarted, DragCompleted and PinchCompleted around them.
                case "drag":
                    DragDelta?.Invoke(this, new DragDeltaGestureEventArgs { HorizontalChange = first, VerticalChange = second });
                    break;
                case "pinch":
                    PinchStarted?.Invoke(this, new PinchStartedGestureEventArgs());
                    PinchDelta?.Invoke(this, new PinchGestureEventArgs { DistanceRatio = first, TotalAngleDelta = second });
                    break;
                default:
                    throw new ArgumentException("No such gesture: " + gesture);
            }
        }
    }

    public static class GestureService
    {
        public static GestureListener GetGestureListener(UIElement element)
        {
            return element.GestureListener;
        }

        public static void SetGestureListener(UIElement element, GestureListener value)
        {
            element.GestureListener = value;
        }
    }
}
