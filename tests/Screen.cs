/*
 * Collects everything the app prints into one shared buffer and routes HTTP traffic through a
 * proxy to the local Site. Tests then start the app on a cleared screen, read or clear the text,
 * and poll for conditions that settle later.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateDor.Tests
{
    /// <summary>What the phone shows: the site stand-in behind the proxy, and all that is printed.</summary>
    static class Screen
    {
        static readonly StringWriter output = new StringWriter();
        static readonly TextWriter screen = TextWriter.Synchronized(output);

        static Screen()
        {
            // The port that Site.Start returns becomes the proxy port for every HttpClient.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Site.Start(0));
            // All console output from any thread goes into the synchronized writer.
            Console.SetOut(screen);
        }

        public static string Text
        {
            get
            {
                // Reads under the same lock that the synchronized writer's writes take, so a write
                // is never half seen.
                lock (screen)
                    return output.ToString();
            }
        }

        public static void Clear()
        {
            lock (screen)
                output.GetStringBuilder().Clear();
        }

        /// <summary>Starts the app anew on a cleared screen.</summary>
        public static App Start(params string[] options)
        {
            Clear();
            Phone.Start(options);
            return (App)System.Windows.Application.Current;
        }

        public static bool Until(Func<bool> condition)
        {
            // Checks up to 100 times, 100 ms apart, which is about ten seconds. The result of one
            // last check is returned, so a condition that turns true during the final sleep still
            // counts.
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }
    }
}
