/*
 * Start page that binds to the shared gallery, refreshes the live tile and re-registers the
 * periodic background agent each time it is constructed. Its buttons open an SMS compose screen,
 * open a web page in the browser, or put a fixed clip into App.SelectedClip and navigate to the
 * details page, which reads that property when shown. Agent registration catches scheduler
 * failures, so the page still loads when agents are disabled or the periodic task limit has been
 * reached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using DrateDor.Helpers;
using Microsoft.Phone.Tasks;

namespace DrateDor
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();

            DataContext = App.Gallery;

            LiveTileHelper.UpdateLiveTile();
            
            StartBackgroundAgent();
        }

        private void OnSMSDiego(object sender, RoutedEventArgs e)
        {
            SmsComposeTask task = new SmsComposeTask();
            task.To = "+45 12 34 56 78";
            task.Body = string.Empty;
            task.Show();
        }

        private void OnBrowseGallery(object sender, RoutedEventArgs e)
        {
            WebBrowserTask task = new WebBrowserTask();
            task.Uri = new Uri(@"http://www.gallery.example/", UriKind.RelativeOrAbsolute);
            task.Show();
        }

        private void OnShowDuudle(object sender, RoutedEventArgs e)
        {
            // Must be set before Navigate, since DetailsPage reads App.SelectedClip in
            // OnNavigatedTo.
            App.SelectedClip = new GalleryItemViewModel
            {
                Scope = @"JANE ROE",
                Title = @"SKETCHES",
                Path = @"http://www.sketches.example/backg.jpg"
            };
            NavigationService.Navigate(new Uri(@"/DetailsPage.xaml", UriKind.Relative));
        }

        #region Gallery live tile background agent

        PeriodicTask backgroundTask;
        bool agentsAreEnabled = true;
        /// <summary>
        /// One name is used to find, remove and create the task, so a task registered under any
        /// other name is not found here.
        /// </summary>
        const string BACKGROUND_TASK_NAME = "DrateDor - PeriodicTask";

        private void StartBackgroundAgent()
        {
            // Adding a task whose name is already registered fails, so any existing one is removed
            // before a new one is created.
            backgroundTask = ScheduledActionService.Find(BACKGROUND_TASK_NAME) as PeriodicTask;

            if (backgroundTask != null)
            {
                RemoveAgent(BACKGROUND_TASK_NAME);
            }

            backgroundTask = new PeriodicTask(BACKGROUND_TASK_NAME);
            backgroundTask.Description = "This background agent updates the application live tile for the app \"DrateDor\".";

            try
            {
                ScheduledActionService.Add(backgroundTask);
            }
            catch (InvalidOperationException exception)
            {
                // The disabled case is recognised only by the exception message text; the user is
                // told, and agentsAreEnabled is cleared.
                if (exception.Message.Contains("BNS Error: The action is disabled"))
                {
                    MessageBoxHelper.ShowMessage("Background agent", "Unable to start background agent for updating live tiles, since it has been disabled.");
                    agentsAreEnabled = false;
                }
                if (exception.Message.Contains("BNS Error: The maximum number of ScheduledActions of this type have already been added."))
                {
                    // No user action required. The system prompts the user when the hard limit of periodic tasks has been reached. 
                }
            }
            catch (SchedulerServiceException)
            {
                // No user action required.
            }
        }

        private void RemoveAgent(string name)
        {
            try
            {
                // Every exception from removal is swallowed, so the method goes on to the Add
                // attempt.
                ScheduledActionService.Remove(name);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
