/*
 * Builds a list of gallery pictures by downloading one HTML page and reading every img element in
 * it. Load is asynchronous: it returns at once, and the result or an error later reaches the
 * caller's handlers from the HtmlWeb callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using HtmlAgilityPack;

namespace DrateDor.Helpers {
    public class GalleryItemModel {
        public string Path { get; set; }
        public string Title { get; set; }
    }
    public class GalleryModel {
        private const string baseAddress = "http://www.dratedor.dk";
		private object @lock = new object ();

		public GalleryModel () {
			Items = new List<GalleryItemModel> ();
		}

		public List<GalleryItemModel> Items { get; set; }

        /// <summary>
        /// Loads all pictures from the gallery page
        /// </summary>
        public static void Load (Action<GalleryModel> resultHandler, Action<Exception> errorHandler) {
            try {
                string url = baseAddress + "/kilp.html";

                HtmlWeb.LoadAsync (url, (s, args) => {
                    try {
                        GalleryModel gallery = new GalleryModel ();

                        var items = from image in args.Document.DocumentNode.Descendants ("img")
                                    select new GalleryItemModel {
                                        // The src value is appended to the base address as it
                                        // stands, so an img with no src yields just the base
                                        // address.
                                        Path = baseAddress + image.GetAttributeValue("src",string.Empty),
                                        Title = image.GetAttributeValue("title", string.Empty)
                                    };

                        gallery.Items.Clear ();
                        items.ToList ().ForEach (item => gallery.Items.Add (item));

                        if (resultHandler != null) {
                            resultHandler (gallery);
                        }
                    }
                    catch (Exception exception) {
                        if (errorHandler != null) {
                            errorHandler (exception);
                        }
                    }
                });
            }
            catch (Exception exception) {
                if (errorHandler != null) {
                    errorHandler (exception);
                }
            }
        }
    }
}
