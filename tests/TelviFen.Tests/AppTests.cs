/*
 * Checks how App turns the page's initParams into the L3Player it places in MainPage. Each test
 * builds a fresh App, runs Start and Load as the plug-in would, and inspects the player's
 * playlist, volume, autoplay, theme, logging console, licence override or logging plugin. Dialogs
 * and page script appear as console text, so the constructor redirects Console to a StringWriter.
 * The failure cases then search that writer for the MessageBox or Eval line.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.Web.Media.Diagnostics;
using Microsoft.Web.Media.SmoothStreaming;
using Xunit;

namespace TelviFen.Tests
{
    /// <summary>
    /// Each test starts App as the plug-in does, with the page's initParams, and loads the page.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Clip and Manifest each pair a url with the delivery method it suits: the .mp4 with
        /// progressive download and the .ism/Manifest with adaptive streaming. Swapping them gives
        /// the mismatch cases below.
        /// </summary>
        private const string Clip = "mediaUrl=http://127.0.0.1:8080/clip.mp4,deliveryMethod=ProgressiveDownload";
        private const string Manifest = "mediaUrl=http://127.0.0.1:8080/night.ism/Manifest,deliveryMethod=AdaptiveStreaming";

        /// <summary>
        /// xUnit builds a new class instance for every test, so each test captures console output
        /// into its own writer.
        /// </summary>
        private readonly StringWriter console = new StringWriter();
        /// <summary>
        /// Kept so a test can reach the App's Resources after Start returns.
        /// </summary>
        private App app;

        public AppTests()
        {
            Console.SetOut(console);
        }

        private L3Player Start(string initParams)
        {
            app = new App();
            app.Start(initParams);
            app.Load();
            // Single throws unless the page's Grid holds exactly one child, so every test also
            // checks that only one player is added.
            return (L3Player)((Grid)((MainPage)app.RootVisual).Content).Children.Single();
        }

        [Fact]
        public void StartPutsOneL3PlayerIntoTheMainPage()
        {
            L3Player player = Start(Clip);
            Assert.Equal(FeatureVisibility.Visible, player.PlaylistVisibility);
            Assert.Equal(FeatureVisibility.Disabled, player.PlayerInfoVisibility);
        }

        [Fact]
        public void MediaDetailsMakeOnePlaylistItem()
        {
            // Extra key=value pairs are appended after a comma, the separator Application.Start
            // splits on.
            PlaylistItem item = Start(Manifest + ",mediaTitle=Night Show,mediaDescription=Episode 4").Playlist.Single();
            Assert.Equal("Night Show", item.Title);
            Assert.Equal("Episode 4", item.Description);
            Assert.Equal(new Uri("http://127.0.0.1:8080/night.ism/Manifest"), item.MediaSource);
            Assert.Equal(DeliveryMethods.AdaptiveStreaming, item.DeliveryMethod);
        }

        /// <summary>
        /// Lower-case "streaming" must still map to Streaming, and an unknown word must fall back
        /// to NotSpecified rather than fail.
        /// </summary>
        [Theory]
        [InlineData("streaming", DeliveryMethods.Streaming)]
        [InlineData("Smoke", DeliveryMethods.NotSpecified)]
        public void DeliveryMethodIsReadWithoutCase(string deliveryMethod, DeliveryMethods expected)
        {
            L3Player player = Start("mediaUrl=http://127.0.0.1:8080/live,deliveryMethod=" + deliveryMethod);
            Assert.Equal(expected, player.Playlist.Single().DeliveryMethod);
        }

        [Theory]
        [InlineData("mediaUrl=http://127.0.0.1:8080/clip.mp4,deliveryMethod=AdaptiveStreaming")]
        [InlineData("mediaUrl=http://127.0.0.1:8080/night.ism/Manifest,deliveryMethod=ProgressiveDownload")]
        public void UrlThatDoesNotMatchTheDeliveryMethodAddsNothing(string initParams)
        {
            Assert.Empty(Start(initParams).Playlist);
            Assert.Contains("MessageBox: Media url does not match delivery method", console.ToString());
        }

        /// <summary>
        /// One missing key, url or method, is enough to reject the media.
        /// </summary>
        [Theory]
        [InlineData("deliveryMethod=Streaming")]
        [InlineData("mediaUrl=http://127.0.0.1:8080/clip.mp4")]
        public void MissingUrlOrMethodShowsMediaDetailsNotFound(string initParams)
        {
            Assert.Empty(Start(initParams).Playlist);
            Assert.Contains("MessageBox: Media details not found.", console.ToString());
        }

        [Fact]
        public void VolumeLevelSetsTheVolume()
        {
            L3Player player = Start(Clip + ",volumeLevel=0.6");
            Assert.False(player.IsMuted);
            Assert.Equal(0.6, player.VolumeLevel);
        }

        /// <summary>
        /// Zero means muted rather than silent at full attention to volume; a missing value and the
        /// out-of-range 1.5 both give 0.5.
        /// </summary>
        [Fact]
        public void VolumeLevelZeroStartsMutedAndNoneOrOneOutOfRangeGivesHalf()
        {
            L3Player player = Start(Clip + ",volumeLevel=0");
            Assert.True(player.IsMuted);
            Assert.True(player.StartMuted);
            player = Start(Clip);
            Assert.False(player.IsMuted);
            Assert.Equal(0.5, player.VolumeLevel);
            Assert.Equal(0.5, Start(Clip + ",volumeLevel=1.5").VolumeLevel);
        }

        [Fact]
        public void AutoPlayPlaysOnceThePlayerIsLoaded()
        {
            // IsPlaying is read after Load, once the loaded player has had the chance to play.
            Assert.True(Start(Clip + ",autoPlay=1").IsPlaying);
            Assert.False(Start(Clip + ",autoPlay=0").IsPlaying);
        }

        [Fact]
        public void PlayerThemeAppliesTheMatchingAppStyle()
        {
            // "dark" must find the resource keyed TelviFen_Dark_Style, as the same instance rather
            // than a copy; an unknown theme leaves Style null.
            L3Player player = Start(Clip + ",playerTheme=dark");
            Assert.NotNull(player.Style);
            Assert.Same(app.Resources["TelviFen_Dark_Style"], player.Style);
            Assert.Null(Start(Clip + ",playerTheme=Neon").Style);
        }

        [Fact]
        public void LoggingConsoleIsHiddenWithItsLevelsOnlyWhenAskedFor()
        {
            // Only the value 1 turns the console on, as Hidden with every log level; "yes" leaves
            // it Disabled.
            L3Player player = Start(Clip + ",loggingConsoleVisibility=1");
            Assert.Equal(FeatureVisibility.Hidden, player.LoggingConsoleVisibility);
            Assert.Equal(LogLevel.Trace | LogLevel.Warning | LogLevel.Error | LogLevel.Critical | LogLevel.Fatal, player.LogLevel);
            Assert.Equal(FeatureVisibility.Disabled, Start(Clip + ",loggingConsoleVisibility=yes").LoggingConsoleVisibility);
        }

        [Fact]
        public void LicenseUrlBecomesTheLicenseServerOverride()
        {
            L3Player player = Start(Manifest + ",licenseUrl=http://127.0.0.1:8081/rightsmanager.asmx");
            // The licence url must arrive as a Uri on the active media plugin's licence acquirer.
            Assert.Equal(new Uri("http://127.0.0.1:8081/rightsmanager.asmx"), player.ActiveMediaPlugin.LicenseAcquirer.LicenseServerUriOverride);
        }

        [Fact]
        public void AdaptiveMediaGetsAnAdvancedLoggingPlugin()
        {
            // The logging plugin hangs off the SmoothStreamingMediaElement of the adaptive item.
            // The expected timer interval is 30 seconds even though initParams gives none.
            L3Player player = Start(Manifest + ",advancedLoggingUrl=http://127.0.0.1:8082/log");
            AdvancedLoggingPlugin plugin = ((SmoothStreamingMediaElement)player.ActiveMediaPlugin.VisualElement).AdvancedLoggingPlugins.Single();
            Assert.Equal(new[] { "http://127.0.0.1:8082/log" }, plugin.ApplicationLogUrls);
            Assert.Equal(TimeSpan.FromSeconds(30), plugin.TimerInterval);
        }

        [Fact]
        public void UrlThatIsNoAbsoluteUriAddsNothing()
        {
            // clip.mp4 suits progressive download, so the lack of a scheme and host is the only
            // ground for rejection.
            Assert.Empty(Start("mediaUrl=clip.mp4,deliveryMethod=ProgressiveDownload").Playlist);
            Assert.Contains("MessageBox: Media url is not valid", console.ToString());
        }

        [Fact]
        public void EscapedExceptionIsReportedToThePageOnOneLine()
        {
            // A new App is built by hand so that a Startup handler can throw. Start catches the
            // exception in Application.Call and raises UnhandledException, and the test expects
            // App to report it through HtmlPage.Window.Eval.
            App app = new App();
            app.Startup += (sender, e) => { throw new InvalidOperationException("No \"page\"\r\nhere"); };
            app.Start(Clip);
            // The report must fit on one line: the quotes in the message become apostrophes and
            // the CR LF becomes an escaped \n, so the script string stays well formed.
            string report = console.ToString().Split('\n').First(line => line.StartsWith("Eval: "));
            Assert.StartsWith("Eval: throw new Error(\"Unhandled Error in Silverlight Application No 'page'\\nhere", report);
            Assert.EndsWith("\");", report.TrimEnd());
        }
    }
}
