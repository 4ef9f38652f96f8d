/*
 * Fetches gallery entries through GalleryModel when a network interface is present and mirrors
 * them into an observable list of item view models for binding. Load checks connectivity, then
 * calls the model with a success and an error callback, and both callbacks move onto the
 * dispatcher before touching the list or showing a message box. An exception while rebuilding the
 * list and a model error both end in the same gallery-unavailable message.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Phone.Net.NetworkInformation;
using DrateDor.Helpers;

namespace DrateDor
{
    public class GalleryViewModel
    {
        public GalleryViewModel()
        {
            Items = new ObservableCollection<GalleryItemViewModel>();
        }

        /// <summary>
        /// Created once in the constructor; Load changes this same instance, so bindings to it see
        /// the updates.
        /// </summary>
        public ObservableCollection<GalleryItemViewModel> Items { get; set; }

        private const string baseAddress = @"http://www.artist.example";

        public void Load()
        {
            // NetworkInterfaceType can block while the network state is queried, and this runs
            // from Launching and Activated.
            var interfaceType = NetworkInterface.NetworkInterfaceType;

            // With no interface, the model is never called and Items keeps its previous contents.
            if (interfaceType == NetworkInterfaceType.None)
            {
                MessageBox.Show("There is no connection to the internet. It is therefore not possible to retrieve the pictures from the gallery at the moment. Sorry for the inconvenience.", "Network unavailable", MessageBoxButton.OK);
            }
            else
            {
                GalleryModel.Load((gallery) =>
                {
                    // The model's callback may arrive off the UI thread; ObservableCollection
                    // bound to the page must change on the dispatcher.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        try
                        {
                            // Cleared first so repeated Load calls replace the list instead of
                            // appending duplicates.
                            this.Items.Clear();

                            // If an add throws partway, the items added before it stay in the
                            // list.
                            gallery.Items.ForEach((item) =>
                            {
                                this.Items.Add(new GalleryItemViewModel
                                {
                                    Scope = "DRATEDOR",
                                    Path = item.Path,
                                    Title = item.Title
                                });
                            });
                        }
                        catch
                        {
                            ShowLoadError();
                        }
                    });
                }, (error) =>
                {
                    // The error value is not used; the message box is queued on the UI thread.
                    Deployment.Current.Dispatcher.BeginInvoke(ShowLoadError);
                });
            }
        }

        private static void ShowLoadError()
        {
            MessageBox.Show("It is not possible to retrieve the pictures from the gallery at the moment. Sorry for the inconvenience.", "Gallery unavailable", MessageBoxButton.OK);
        }
    }

    public class GalleryItemViewModel
    {
        public string Scope { get; set; }

        public string Path { get; set; }

        public string Title { get; set; }
    }
}
