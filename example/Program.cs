/*
 * Runs App without a browser: it hands the first command-line argument to Start as the page's
 * initParams, or an empty string when none is given, then loads the root visual. After that it
 * writes to the console the playlist, volume, playback, logging, style, licence and logging-plugin
 * settings that startup left on the player.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.Web.Media.Diagnostics;
using Microsoft.Web.Media.SmoothStreaming;

namespace TelviFen.Example
{
    /// <summary>
    /// Plays the Silverlight plug-in's part: starts App with the page's initParams ("key=value,key=value"),
    /// loads the page, and prints what the player holds.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            App app = new App();
            app.Start(args.Length > 0 ? args[0] : "");
            app.Load();

            // If startup left no MainPage as the root visual, there is nothing to print.
            MainPage page = app.RootVisual as MainPage;
            if (page == null)
            {
                return;
            }
            // The casts assume the page content is a Grid whose first child is the L3Player; any
            // other layout throws here.
            L3Player player = (L3Player)((Grid)page.Content).Children[0];
            foreach (PlaylistItem item in player.Playlist)
            {
                Console.WriteLine("item: " + item.Title + " | " + item.Description + " | " + item.MediaSource + " | " + item.DeliveryMethod);
            }
            Console.WriteLine("muted: " + player.IsMuted + ", start muted: " + player.StartMuted + ", volume: " + player.VolumeLevel);
            Console.WriteLine("autoplay: " + player.AutoPlay + ", playing: " + player.IsPlaying);
            Console.WriteLine("logging console: " + player.LoggingConsoleVisibility + ", log level: " + player.LogLevel);
            // Names the style by finding the resource entry that holds the same object. With no
            // match, FirstOrDefault gives a default pair whose null Key prints "none".
            Console.WriteLine("style: " + (app.Resources.FirstOrDefault(r => r.Value == player.Style).Key ?? "none"));
            // ActiveMediaPlugin stays null when the player opened no item.
            if (player.ActiveMediaPlugin != null)
            {
                Console.WriteLine("licence override: " + (player.ActiveMediaPlugin.LicenseAcquirer.LicenseServerUriOverride?.ToString() ?? "none"));
                // The as-cast gives null for any other visual element, which skips the logging
                // plugins.
                SmoothStreamingMediaElement element = player.ActiveMediaPlugin.VisualElement as SmoothStreamingMediaElement;
                if (element != null)
                {
                    foreach (AdvancedLoggingPlugin plugin in element.AdvancedLoggingPlugins)
                    {
                        Console.WriteLine("logging plugin: " + string.Join(" ", plugin.ApplicationLogUrls) + " every " + plugin.TimerInterval.TotalSeconds + " s");
                    }
                }
            }
        }
    }
}
