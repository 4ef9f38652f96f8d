/*
 * Drives the app end to end through Screen and Phone. Each test starts the app, sends phone
 * actions as text commands, then checks the printed screen text or the state left on App and on
 * the current page. Gallery tests set App.gallery to null before starting, so the items they check
 * come from that start.
 */
using System.Windows.Media;
using Xunit;

namespace DrateDor.Tests
{
    public class AppTests
    {
        [Fact]
        public void Launching_loads_the_gallery_from_the_site()
        {
            App.gallery = null;
            Screen.Start();
            // The gallery fills after Start returns, so this polls until the three items arrive.
            Assert.True(Screen.Until(() => App.Gallery.Items.Count == 3));
            var item = App.Gallery.Items[1];
            Assert.Equal(("DRATEDOR", "http://www.dratedor.dk/pictures/tower.png", "Tower"), (item.Scope, item.Path, item.Title));
        }

        [Fact]
        public void Launching_offline_shows_network_unavailable_and_loads_nothing()
        {
            App.gallery = null;
            // With this option, no items are expected and the network prompt is printed instead.
            Screen.Start("--offline");
            Assert.Contains("[Network unavailable] There is no connection", Screen.Text);
            Assert.Empty(App.Gallery.Items);
        }

        [Fact]
        public void Selected_clip_survives_tombstoning()
        {
            Screen.Start();
            App.SelectedClip = new GalleryItemViewModel { Scope = "S", Title = "T", Path = "http://p.example/" };
            Phone.Do("deactivate");
            // Clearing the field between deactivate and activate shows that the clip returned
            // after activation was restored, not just left in place.
            App.SelectedClip = null;
            Phone.Do("activate");
            Assert.Equal(("S", "T", "http://p.example/"), (App.SelectedClip.Scope, App.SelectedClip.Title, App.SelectedClip.Path));
        }

        [Fact]
        public void Main_page_buttons_compose_the_sms_open_the_gallery_and_show_the_duudle()
        {
            var app = Screen.Start();
            Phone.Do("click SMS Diego");
            Phone.Do("click Browse gallery");
            Phone.Do("click Show Duudle");
            Assert.Contains("new SMS to +45 12 34 56 78", Screen.Text);
            Assert.Contains("Browser: http://www.gallery.example/", Screen.Text);
            // The Show Duudle click leaves a DetailsPage as the frame content, with the selected
            // clip as its DataContext.
            var clip = Assert.IsType<GalleryItemViewModel>(Assert.IsType<DetailsPage>(app.RootFrame.Content).DataContext);
            Assert.Equal(("JANE ROE", "SKETCHES"), (clip.Scope, clip.Title));
        }

        [Fact]
        public void Details_page_gestures_move_scale_rotate_and_reset()
        {
            var app = Screen.Start();
            Phone.Do("click Show Duudle");
            var transform = ((DetailsPage)app.RootFrame.Content).transform;
            (double, double, double, double, double) Now() => (transform.TranslateX, transform.TranslateY, transform.ScaleX, transform.ScaleY, transform.Rotation);

            Phone.Do("drag 10 20");
            Phone.Do("pinch 1.5 30");
            Phone.Do("pinch 2 15");
            // Each pinch multiplies the scale and adds its angle: 1.5 × 2 gives 3, and 30 + 15
            // gives 45.
            Assert.Equal((10, 20, 3, 3, 45), Now());
            Phone.Do("tap");
            // A tap clears only the translation.
            Assert.Equal((0, 0, 3, 3, 45), Now());
            Phone.Do("drag 5 5");
            Phone.Do("doubletap");
            // A double tap resets only the scale.
            Assert.Equal((5, 5, 1, 1, 45), Now());
            Phone.Do("pinch 2 10");
            Phone.Do("hold");
            // A hold resets every part of the transform.
            Assert.Equal((0, 0, 1, 1, 0), Now());
        }
    }
}
