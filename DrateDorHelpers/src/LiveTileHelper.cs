/*
 * Puts a randomly chosen gallery picture on the back of the application tile. Control passes
 * through a chain of callbacks: the gallery load, a picture download on the UI thread, scaling
 * into a 173 by 173 bitmap, a JPEG save to isolated storage, and finally the tile update. Errors
 * from the gallery load and the download go to empty handlers, so a failure leaves the tile
 * unchanged. A picture that fails to load reaches the completed handler with null and is skipped
 * the same way.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using System.Windows;
using Microsoft.Phone.Shell;

namespace DrateDor.Helpers {
    public static class LiveTileHelper {
        public static void UpdateLiveTile () {
            // The first active tile is the application tile; without one there is nothing to update.
            var applicationTile = ShellTile.ActiveTiles.FirstOrDefault ();

            if (applicationTile == null) {
                return;
            }
            GalleryModel.Load (gallery => {
                var count = gallery.Items.Count ();

                if (count <= 0) {
                    return;
                }
                var rnd = new Random ();
                // Next(count) returns a value from 0 to count-1, so the index is always a valid
                // position in Items.
                var index = rnd.Next (count);

                var item = gallery.Items.ElementAt (index);

                DownloadPictureAndSaveInTileSize (item.Path, "LiveTile.jpg", (uri) => {
                    if (uri != null) {
                        StandardTileData tileData = new StandardTileData {
                            BackBackgroundImage = new Uri (uri, UriKind.RelativeOrAbsolute),
                        };

                        applicationTile.Update (tileData);
                    }
                }, (error) => {
                });
            }, error => {
            });
        }

        private static void DownloadPictureAndSaveInTileSize (string url, string fileName, Action<string> completedHandler, Action<Exception> errorHandler) {
            // The bitmap work is queued on the UI thread because BitmapImage and WriteableBitmap
            // are created there. The result comes back through ImageOpened or ImageFailed.
            Action action = () => {
                BitmapImage bitmapImage = new BitmapImage (new Uri (url, UriKind.RelativeOrAbsolute));

                // None turns off delayed creation, so the image starts downloading and ImageOpened
                // fires without the bitmap being shown.
                bitmapImage.CreateOptions = BitmapCreateOptions.None;
                
                bitmapImage.ImageOpened += (sender, e) => {
                    try {
                        var longerSide = System.Math.Max (bitmapImage.PixelWidth, bitmapImage.PixelHeight);

                        // Scales the longer side to 173 pixels. For a 400x200 picture the factor
                        // is about 2.312, giving 173 by 86, because ToInt32 truncates 86.5. For
                        // 200x400 the result is 86 by 173. A zero-size image makes the factor 0,
                        // and the resulting division error goes to errorHandler.
                        var factor = (decimal)longerSide / 173;
                        var newWidth = decimal.ToInt32 (bitmapImage.PixelWidth / factor);
                        var newHeight = decimal.ToInt32 (bitmapImage.PixelHeight / factor);


                        var rawBitmap = new WriteableBitmap (bitmapImage);
                        var resizedBitmap = rawBitmap.Resize (newWidth, newHeight, WriteableBitmapExtensions.Interpolation.Bilinear);

                        // Centers horizontally only; a wide picture keeps its top edge at 0 and
                        // the bottom stays empty.
                        var offsetX = (173 - newWidth) / 2;

                        var sourceRect = new Rect (0, 0, newWidth, newHeight);
                        var tileBitmap = new WriteableBitmap (173, 173);

                        tileBitmap.Blit (new Rect (offsetX, 0, newWidth, newHeight), resizedBitmap, sourceRect, WriteableBitmapExtensions.BlendMode.None);

                        var uri = SaveTileBitmap (tileBitmap, fileName);

                        if(completedHandler != null){
                            completedHandler(uri);
                        }
                    }
                    catch (Exception error) {
                        if (errorHandler != null) {
                            errorHandler(error);
                        }
                    }
                };

                bitmapImage.ImageFailed += (sender, e) => {
                    if (completedHandler != null) {
                        completedHandler (null);
                    }
                };                
            };

            action.InvokeInGUIThread ();
        }

        /// <summary>
        /// Tile images are read from Shared/ShellContent, and the returned isostore URI points
        /// there. An existing file is deleted first so OpenOrCreate writes into an empty file.
        /// </summary>
        private static string SaveTileBitmap (WriteableBitmap bitmap, string fileName) {
            using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication ()) {
                if (!userStore.DirectoryExists ("Shared/ShellContent")) {
                    // Create isolated store sub-directory for tile images
                    userStore.CreateDirectory ("Shared/ShellContent");
                }else { 
                    if (userStore.FileExists ("Shared/ShellContent/" + fileName)) {
                        userStore.DeleteFile ("Shared/ShellContent/" + fileName);
                    }
                }

                using (IsolatedStorageFileStream bitmapFile = userStore.OpenFile ("Shared/ShellContent/" + fileName, System.IO.FileMode.OpenOrCreate)) {
                    // Saves at the full 173 by 173 size, with orientation 0 and JPEG quality 100.
                    bitmap.SaveJpeg (bitmapFile, 173, 173, 0, 100);
                }
            }
            return "isostore:/Shared/ShellContent/" + fileName;
        }
    }
}
