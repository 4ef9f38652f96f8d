/*
 * Application class that owns state shared across pages: a lazily created gallery view model and
 * the clip picked for the details page. The gallery is loaded on launch and again on activation.
 * The selected clip is saved to the phone's transient state on deactivation and read back under
 * the same key on activation. The constructor hooks the unhandled-exception handler, then builds
 * the navigation frame once, and the frame becomes the root visual only after its first navigation
 * completes.
 */
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace DrateDor
{
    public partial class App : Application
    {
        /// <summary>
        /// Public, so code that reads this field directly sees null until the Gallery property has
        /// been read once.
        /// </summary>
        public static GalleryViewModel gallery = null;
        public static GalleryViewModel Gallery
        {
            get
            {
                if (gallery == null)
                {
                    gallery = new GalleryViewModel();
                }
                return gallery;
            }
        }

        /// <summary>
        /// Set by MainPage before navigating and read by DetailsPage when it is shown.
        /// </summary>
        public static GalleryItemViewModel SelectedClip { get; set; }

        public PhoneApplicationFrame RootFrame { get; private set; }
        
        public App()
        {
            UnhandledException += Application_UnhandledException;

            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            InitializeComponent();

            InitializePhoneApplication();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Gallery.Load();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // The key is absent unless a deactivation stored it, and a stored value that is not a
            // GalleryItemViewModel becomes null.
            if (PhoneApplicationService.Current.State.ContainsKey("Selected_Clip"))
            {
                SelectedClip = PhoneApplicationService.Current.State["Selected_Clip"] as GalleryItemViewModel;
            }

            Gallery.Load();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            PhoneApplicationService.Current.State["Selected_Clip"] = SelectedClip;
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Guards against building a second frame and hooking its events twice.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new TransitionFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Waiting for the first Navigated event keeps the frame off screen until a page has
            // loaded, and the handler then unhooks itself so this runs once.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
