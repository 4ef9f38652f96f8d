// Stand-in for what the Windows Phone build of HtmlAgilityPack has and the package's other builds lack:
// HtmlWeb.LoadAsync with its completion callback, over the package's own LoadFromWebAsync.
using System;

namespace HtmlAgilityPack
{
    public class HtmlDocumentLoadCompleted : EventArgs
    {
        /// <summary>Null when the page could not be loaded.</summary>
        public HtmlDocument Document { get; internal set; }
    }

    public static class HtmlWebExtensions
    {
        extension(HtmlWeb)
        {
            public static void LoadAsync(string url, EventHandler<HtmlDocumentLoadCompleted> callback)
            {
                var web = new HtmlWeb();
                web.LoadFromWebAsync(url).ContinueWith(load => callback(web, new HtmlDocumentLoadCompleted { Document = load.IsCompletedSuccessfully ? load.Result : null }));
            }
        }
    }
}
