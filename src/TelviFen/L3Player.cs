/*
 * Builds a Silverlight Media Framework player set up from the host page's startup init params. The
 * constructor reads each param into a public string field, applies the theme, autoplay,
 * logging-console and volume settings, and adds one playlist item when the media URL and delivery
 * method pass validation. When the media plugin later loads, the stored license URL is applied as
 * the license server override. When media opens on a smooth-streaming element, an advanced logging
 * plugin is set up for the stored logging URL. Problems are shown to the user in message boxes
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.Metadata;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.Web.Media.Diagnostics;
using Microsoft.Web.Media.SmoothStreaming;

namespace TelviFen
{
    public class L3Player : SMFPlayer
    {
        /// <summary>
        /// Raw init-param values set by CheckInitParams. Each is turned into an empty string when
        /// its key is missing, so later checks can call Trim without a null test. The exception is
        /// volumeLevel, which is read only when a playlist item is built and can stay null.
        /// </summary>
        public String advancedLoggingUrl;
        public String stream;
        public String deliveryMethod;
        public String autoPlay;
        public String volumeLevel;
        public String mediaTitle;
        public String mediaDescription;
        public String geoBlockMsg;
        public String playerTheme;
        public String licenseUrl;
        public String loggingConsoleVisibility;
        
        /// <summary>
        /// Set in OnMediaOpened when the active plugin's visual element is a
        /// SmoothStreamingMediaElement. It stays null for other plugins, and setLoggingUrl then
        /// does nothing.
        /// </summary>
        private Microsoft.Web.Media.SmoothStreaming.SmoothStreamingMediaElement ssme;
       
        /// <summary>
        /// Reads no init params, so every field stays null and no playlist item is added here.
        /// </summary>
        public L3Player()
            : base()
        {

        }
        /// <summary>
        /// Separated Level3Player object to keep setup separate from MainPage.cs.  
        /// </summary>
        /// <param name="e"></param>
        public L3Player(StartupEventArgs e)
            : base()
        {
            // Playlist visibility is fixed in code; the settings read next come from the host's
            // init params.
            PlaylistVisibility = FeatureVisibility.Visible;
            
            CheckInitParams(e);

            PlayerInfoVisibility = FeatureVisibility.Disabled;
        }
        /// <summary>
        /// Applies the license server override once the media plugin is loaded.
        /// </summary>
        protected override void OnMediaPluginLoaded()
        {
            base.OnMediaPluginLoaded();
           if (!String.IsNullOrEmpty(licenseUrl))
                {
                Uri myLicenseUri;
                // The TryCreate result is not checked. A string that does not parse leaves
                // myLicenseUri null, which then clears the override just as an empty licenseUrl
                // does.
                Uri.TryCreate(licenseUrl, UriKind.RelativeOrAbsolute, out myLicenseUri);
                   
                System.Windows.Media.LicenseAcquirer licenseServerManager = ActiveMediaPlugin.LicenseAcquirer;
                try
                    {
                    licenseServerManager.LicenseServerUriOverride = myLicenseUri;

                    }
                catch (Exception e)
                    {
                        // A failed assignment is reported to the user and not rethrown.
                        MessageBox.Show("Player failed to assign License Acquirer.");
                    }
                }
                else
                {
                // With no license URL, any override on the plugin's license acquirer is cleared.
                ActiveMediaPlugin.LicenseAcquirer.LicenseServerUriOverride = null;
                }

        }
        /// <summary>
        /// Creates an advanced logging plugin bound to the current smooth-streaming element, with
        /// the given URL as its only application log URL and a 30-second timer interval. Because it
        /// does nothing while ssme is null, it has effect only after OnMediaOpened has set ssme. An
        /// empty URL is passed through as is.
        /// </summary>
        public void setLoggingUrl(string loggingUrl)
            {
            if (ssme != null)
            {
            AdvancedLoggingPlugin plugin = new AdvancedLoggingPlugin();

            plugin.ApplicationLogUrls = new List<String>(){loggingUrl};
            plugin.TimerInterval = TimeSpan.FromSeconds(30);
            plugin.SmoothStreamingMediaElement = ssme;
            }
            }
        protected override void OnMediaOpened()
        {
            base.OnMediaOpened();
            // The as cast yields null for any element that is not smooth streaming, so logging is
            // set up only for smooth-streaming media.
            ssme = ActiveMediaPlugin.VisualElement as SmoothStreamingMediaElement;
            if(ssme != null)
                {
                setLoggingUrl(advancedLoggingUrl);          
                }
        }

        /// <summary>
        /// Extracts the init params from the e.InitParams and puts them into the variables.
        /// </summary>
        /// <param name="e"></param>
        public void CheckInitParams(StartupEventArgs e)
        {
            /* Loads the Media URL param and checks to see if there is a value */
            try
            {
                // Each block below follows one pattern: reset the field, look up its key, and turn
                // a null result into an empty string. The null test comes after the lookup because
                // TryGetValue writes null for a missing key.
                stream = "";
                e.InitParams.TryGetValue(InitParamVariables.MediaUrl, out stream);

                if (stream == null)
                {
                    stream = "";
                }

            }
            catch (Exception)
            {
                stream = "";
            }

            /* Loads deliveryMethod and checks to see if there is a value */
            try
            {
                deliveryMethod = "";
                e.InitParams.TryGetValue(InitParamVariables.DeliveryMethod, out deliveryMethod);

                if (deliveryMethod == null)
                {
                    deliveryMethod = "";
                }
            }
            catch (Exception)
            {
                // Unlike the other params, a failure here stores "NotSpecified". That value is
                // non-blank, so it reaches the default branch of the delivery switch below.
                deliveryMethod = "NotSpecified";
            }

            /* Loads Advanced Logging URL and checks to see if there is a value */
            try
            {
                advancedLoggingUrl = "";
                e.InitParams.TryGetValue(InitParamVariables.AdvancedLoggingUrl, out advancedLoggingUrl);

                if (advancedLoggingUrl == null)
                {
                    advancedLoggingUrl = "";
                }
            }
            catch (Exception)
            {
                advancedLoggingUrl = "";
            }

            /* Loads media title and checks to see if there is a value */
            try
            {
                mediaTitle = "";
                e.InitParams.TryGetValue(InitParamVariables.MediaTitle, out mediaTitle);

                if (mediaTitle == null)
                {
                    mediaTitle = "";
                }
            }
            catch (Exception)
            {
                mediaTitle = "";
            }

            /* Loads media description and checks to see if there is a value */
            try
            {
                mediaDescription = "";
                e.InitParams.TryGetValue(InitParamVariables.MediaDescription, out mediaDescription);

                if (mediaDescription == null)
                {
                    mediaDescription = "";
                }

            }
            catch (Exception)
            {
                mediaDescription = "";
            }


            /* Loads the GEO block message and checks to see if there is a value */
            try
            {
                geoBlockMsg = "";
                e.InitParams.TryGetValue(InitParamVariables.GeoBlockMsg, out geoBlockMsg);
                if (geoBlockMsg == null)
                {
                    geoBlockMsg = ""; 
                }
            }
            catch (Exception)
            {
                geoBlockMsg = "";
            }

            /* Loads player theme and applies the matching style */

            try
            {

                playerTheme = "";
                e.InitParams.TryGetValue(InitParamVariables.PlayerTheme, out playerTheme);

                if (playerTheme == null)
                {
                    playerTheme = "";
                }
               
                // The trimmed theme is capitalized to build the resource key, so " dark " looks up
                // TelviFen_Dark_Style. An empty theme makes getCapitalized throw, the catch below
                // runs, and the style stays as it was.
                string capitalizedTheme = getCapitalized(playerTheme.Trim());

                if (playerTheme.Trim().Length > 0)
                    {
                            this.Style = (Style)Application.Current.Resources["TelviFen_" + capitalizedTheme + "_Style"];
                    }
                    else 
                    {
                    this.Style = (Style)Application.Current.Resources["TelviFen_" + capitalizedTheme + "_Style"];
                    }

                
            }
            catch (Exception)
            {
                playerTheme = "";
            }



            /* Loads license server url and checks to see if there is a value */
            try
            {
                licenseUrl = "";
                e.InitParams.TryGetValue(InitParamVariables.LicenseUrl, out licenseUrl);

                if (licenseUrl == null)
                {
                    licenseUrl = "";
                }
                
            }
            catch (Exception)
            {
                licenseUrl = "";
            }

            /* Loads autoplay setting and checks to see if there is a value */
            try
            {
                autoPlay = "";
                e.InitParams.TryGetValue(InitParamVariables.AutoPlay, out autoPlay);

                if (autoPlay == null)
                {
                    autoPlay = "";
                }

                // Only the exact string "1" enables autoplay. Values such as "true" or " 1", or a
                // missing key, leave it off, while an exception in this block turns it on.
                if (autoPlay == "1")
                {
                    this.AutoPlay = true;
                }
                else
                {
                    this.AutoPlay = false;
                }
            }
            catch (Exception)
            {
                this.AutoPlay = true;
            }

            /* Handles the logging console visibility and the logging level of the media player */
            try
            {
                loggingConsoleVisibility = "";
                e.InitParams.TryGetValue(InitParamVariables.LoggingConsoleVisibility, out loggingConsoleVisibility);

                /* Disables the logging console unless it is requested */
                if ( loggingConsoleVisibility == null || loggingConsoleVisibility != "1")
                {
                    // Any value other than exactly "1" disables the console and blanks the field.
                    loggingConsoleVisibility = "";
                    this.LoggingConsoleVisibility = FeatureVisibility.Disabled;
                }
                else
                {
                    // A value of "1" makes the console available but hidden, and sets the log
                    // level to Trace, Warning, Error, Critical and Fatal.
                    this.LoggingConsoleVisibility = FeatureVisibility.Hidden;
                    this.LogLevel = LogLevel.Trace | LogLevel.Warning | LogLevel.Error | LogLevel.Critical | LogLevel.Fatal;
                }

            }
            catch (Exception)
            {
                loggingConsoleVisibility = "";
            }

            /* Adds stream object and checks delivery type */
            Boolean mediaIsValid = true;
            // A playlist item is built only when both the media URL and the delivery method are
            // non-blank after trimming. Otherwise the user sees one message, and the volume param
            // is never read.
            if (stream.Trim().Length > 0 && deliveryMethod.Trim().Length > 0)
            {
                PlaylistItem m = new PlaylistItem();
                m.Title = mediaTitle;
                m.Description = mediaDescription;
                Uri mediaSource;
                // The URL must be absolute. A relative path is reported and marks the item
                // invalid, but the delivery check below still runs and can show a second message.
                if (Uri.TryCreate(stream, UriKind.Absolute, out mediaSource))
                {
                    m.MediaSource = mediaSource;
                }
                else
                {
                    MessageBox.Show("Media url is not valid");
                    mediaIsValid = false;
                }

                // Matching ignores case and surrounding spaces, so " AdaptiveStreaming " selects
                // the first case.
                switch (deliveryMethod.ToLower().Trim())
                {
                    case "adaptivestreaming":
                        if (stream.ToLower().Contains("/manifest"))
                        {
                            m.DeliveryMethod = DeliveryMethods.AdaptiveStreaming;
                        }
                        else
                        {
                            MessageBox.Show("Media url does not match delivery method");
                            mediaIsValid = false;
                        }
                        break;
                    case "progressivedownload":
                        if (stream.ToLower().Contains("/manifest"))
                        {
                          MessageBox.Show("Media url does not match delivery method");
                          mediaIsValid = false;
                        }
                        else
                        {
                            m.DeliveryMethod = DeliveryMethods.ProgressiveDownload;
                        }
                        break;
                    case "streaming":
                        if (stream.ToLower().Contains("/manifest"))
                        {
                            MessageBox.Show("Media url does not match delivery method");
                            mediaIsValid = false;
                        }
                        else
                        {
                            m.DeliveryMethod = DeliveryMethods.Streaming;
                        }
                        break;
                    default:

                        if (deliveryMethod.Trim().Length == 0)
                        {
                            MessageBox.Show("Delivery method not specified..");
                            mediaIsValid = false;
                        }
                        
                        // An unrecognized method, including "NotSpecified" from the catch above,
                        // marks the item NotSpecified, and the item is still added when the URL
                        // was valid.
                        m.DeliveryMethod = DeliveryMethods.NotSpecified;
                        break;
                }

                // An item that failed any check is dropped after its message is shown, which
                // leaves the playlist empty.
                if(mediaIsValid)Playlist.Add(m);

                try
                {
                    /* Loads the volume level; a level of 0 starts the player muted */
                    volumeLevel = "";
                    e.InitParams.TryGetValue(InitParamVariables.VolumeLevel, out volumeLevel);
                   double volume = 0;
                   // A missing or unparseable value falls back to 0.5; TryParse also fails on
                   // null, so an absent key lands here.
                   if (!Double.TryParse(volumeLevel, out volume)) volume = .5;

                    // For example, 0.8 sets the level unmuted, and 0 mutes the player both now and
                    // at start without changing VolumeLevel. A value of 1.5 or -1 goes to the else
                    // branch, which sets 0.5 and leaves the mute flags untouched.
                    if ((volume >= 0) && (volume <= 1))
                    {
                   

                        if (volume == 0)
                        {
                            this.IsMuted = true;
                            this.StartMuted = true;
                        }
                        else
                        {
                            this.IsMuted = false;
                            this.StartMuted = false;
                            this.VolumeLevel = volume;
                        }
                       
                    }
                    else
                    {
                        this.VolumeLevel = .5;
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                MessageBox.Show("Media details not found.");
            }
        }

        private string getCapitalized(string myStr)
        {
            // Upper-cases the first character and lower-cases the rest, so "bLUE" becomes "Blue".
            // An empty string throws ArgumentOutOfRangeException from Substring.
            return myStr.Substring(0, 1).ToUpper() + myStr.Substring(1, myStr.Length - 1).ToLower();
        }

        public override void Play()
        {
            base.Play();
        }

        /// <summary>
        /// These are the parameter names for all of the variables that the player will look out for.
        /// </summary>
        public static class InitParamVariables
        {
            /// <summary>
            /// Keys looked up in StartupEventArgs.InitParams; the first eleven match the eleven
            /// string fields above one-to-one.
            /// </summary>
            public const string MediaUrl = "mediaUrl";
            public const string DeliveryMethod = "deliveryMethod";
            public const string AdvancedLoggingUrl = "advancedLoggingUrl";
            public const string MediaTitle = "mediaTitle";
            public const string MediaDescription = "mediaDescription";
            public const string AutoPlay = "autoPlay";
            public const string VolumeLevel = "volumeLevel";
            public const string PlayerTheme = "playerTheme";
            public const string LicenseUrl = "licenseUrl";
            public const string GeoBlockMsg = "geoBlockMsg";
            public const string LoggingConsoleVisibility = "loggingConsoleVisibility";
            public const string ShowSpashAtStart = "showSpashAtStart";
            public const string SplashEnabled = "splashEnabled";
            public const string Muted = "muted";
            public const string SplashTitleLine1 = "TitleLine1";
            public const string SplashTitleLine2 = "TitleLine2";
            public const string LinkEvnetec = "lnkEvnetec";
            public const string LinkMain = "lnkMain";
            public const string LinkSponsor = "lnkSponsor";
            public const string LinkPartner = "lnkPartner";

            /* Project resources */
            public const string ResourceReplay = "res_Replay";
            public const string ResourceReplayTip = "res_ReplayTip";
            public const string ResourcePlayTip = "res_PlayTip";
            public const string ResourceLive = "res_Live";
            public const string ResourceLiveTip = "res_LiveTip";
            public const string ResourceFullscreenTip = "res_FullscreenTip";
            public const string ResourceVolumeTip = "res_VolumeTip";
            public const string ResourceMetricsTip = "res_MetricsTip";
            public const string ResourceHelpTip = "res_HelpTip";
            public const string ResourceVersionData = "res_VersionData";
        }
    }
}
