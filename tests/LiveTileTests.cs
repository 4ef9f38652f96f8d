/*
 * Checks the live tile picture, the background agent and the agent's scheduling. Each check reads
 * printed screen text or the files and tasks these features leave behind. The tile test decodes
 * the saved JPEG with SkiaSharp. It checks the size and a few sample pixels, which show how the
 * picture was scaled into the square tile.
 */
using System.IO;
using System.IO.IsolatedStorage;
using DrateDor.Helpers;
using Microsoft.Phone.Scheduler;
using SkiaSharp;
using Xunit;

namespace DrateDor.Tests
{
    public class LiveTileTests
    {
        /// <summary>
        /// The exact line printed once the tile has been updated with its back image.
        /// </summary>
        const string TileUpdated = "Tile updated: {\"BackBackgroundImage\":\"isostore:/Shared/ShellContent/LiveTile.jpg\"}";

        /// <summary>
        /// A pixel counts as dark when its red, green and blue add up to less than 90, which leaves
        /// room for JPEG noise around black.
        /// </summary>
        static bool Dark(SKColor colour) => colour.Red + colour.Green + colour.Blue < 90;

        [Fact]
        public void Live_tile_shows_a_gallery_picture_scaled_into_the_tile()
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            // On the UI thread, so that what is printed from now on was saved from now on.
            Phone.Ui(() =>
            {
                // The old file is deleted so that the file decoded below can only come from this
                // update.
                if (store.FileExists("Shared/ShellContent/LiveTile.jpg"))
                    store.DeleteFile("Shared/ShellContent/LiveTile.jpg");
                Screen.Clear();
            });
            LiveTileHelper.UpdateLiveTile();
            Assert.True(Screen.Until(() => Screen.Text.Contains(TileUpdated)));

            using var file = store.OpenFile("Shared/ShellContent/LiveTile.jpg", FileMode.Open);
            using var tile = SKBitmap.Decode(file);
            // The tile is always 173 by 173 pixels, whichever picture was chosen.
            Assert.Equal((173, 173), (tile.Width, tile.Height));
            // The colour of the centre pixel tells which of the three pictures was used. The
            // branches below then sample points inside and outside its scaled area.
            var middle = tile.GetPixel(86, 86);
            if (middle.Red > 128) // harbour, 346x200: 173x100 along the top
                Assert.True(!Dark(tile.GetPixel(170, 5)) && Dark(tile.GetPixel(86, 140)));
            else if (middle.Blue > 128) // tower, 100x200: 86x173 centred across
                Assert.True(!Dark(tile.GetPixel(86, 170)) && Dark(tile.GetPixel(30, 86)) && Dark(tile.GetPixel(142, 86)));
            else // sun, 60x60: the whole tile
                Assert.True(middle.Green > 128 && !Dark(tile.GetPixel(3, 3)) && !Dark(tile.GetPixel(170, 170)));
        }

        [Fact]
        public void Agent_run_by_the_phone_refreshes_the_tile()
        {
            Screen.Start();
            // Starting the app updates the tile too, so this waits for that update before clearing
            // the screen.
            Assert.True(Screen.Until(() => Screen.Text.Contains(TileUpdated)));
            Screen.Clear();
            Phone.Do("agent");
            Assert.Contains("Background agent completed: DrateDorAgent.ScheduledAgent", Screen.Text);
            // The printed completion line appears right after the command, but the tile update
            // arrives later and is polled for.
            Assert.True(Screen.Until(() => Screen.Text.Contains(TileUpdated)));
        }

        [Fact]
        public void Main_page_schedules_the_agent_anew_and_prompts_when_agents_are_disabled()
        {
            Screen.Start();
            var task = Assert.IsType<PeriodicTask>(ScheduledActionService.Find("DrateDor - PeriodicTask"));
            Assert.Equal("This background agent updates the application live tile for the app \"DrateDor\".", task.Description);
            Screen.Start();
            // A second start removes the task and adds a new instance rather than keeping the
            // first.
            Assert.NotSame(task, ScheduledActionService.Find("DrateDor - PeriodicTask"));

            Screen.Start("--agents-disabled");
            Assert.Contains("[Background agent] Unable to start background agent", Screen.Text);
            // Answers the prompt so that it does not stay queued.
            Phone.Do("ok");
        }
    }
}
