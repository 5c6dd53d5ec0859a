// Stand-in for the Silverlight Media Framework (Microsoft.SilverlightMediaFramework...), which no
// registry serves: only what TelviFen calls. Once loaded into the page the player opens its first
// playlist item through a media plugin, as the framework does; no media is fetched, decoded or drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.Web.Media.SmoothStreaming;

namespace Microsoft.SilverlightMediaFramework.Core
{
    public enum FeatureVisibility
    {
        Visible,
        Hidden,
        Disabled
    }

    public class SMFPlayer : FrameworkElement
    {
        public FeatureVisibility PlaylistVisibility { get; set; }
        public FeatureVisibility PlayerInfoVisibility { get; set; }
        public FeatureVisibility LoggingConsoleVisibility { get; set; }
        public LogLevel LogLevel { get; set; }
        public List<PlaylistItem> Playlist { get; } = new List<PlaylistItem>();
        public bool AutoPlay { get; set; }
        public bool IsMuted { get; set; }
        public bool StartMuted { get; set; }
        public double VolumeLevel { get; set; }
        public bool IsPlaying { get; private set; }
        public MediaPlugin ActiveMediaPlugin { get; private set; }

        /// <summary>
        /// Opens the first playlist item once the player is loaded, and plays it when AutoPlay is set.
        /// </summary>
        internal override void OnLoaded()
        {
            if (Playlist.Count == 0)
            {
                return;
            }
            PlaylistItem item = Playlist[0];
            ActiveMediaPlugin = new MediaPlugin();
            // Only adaptive-streaming items get a visual element here; for other delivery methods
            // VisualElement stays null, whereas the framework's media plugins supply their own
            // element.
            if (item.DeliveryMethod == DeliveryMethods.AdaptiveStreaming)
            {
                ActiveMediaPlugin.VisualElement = new SmoothStreamingMediaElement { SmoothStreamingSource = item.MediaSource };
            }
            OnMediaPluginLoaded();
            OnMediaOpened();
            if (AutoPlay)
            {
                Play();
            }
        }

        protected virtual void OnMediaPluginLoaded()
        {
        }

        protected virtual void OnMediaOpened()
        {
        }

        public virtual void Play()
        {
            IsPlaying = true;
        }
    }
}

namespace Microsoft.SilverlightMediaFramework.Core.Media
{
    public class PlaylistItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public Uri MediaSource { get; set; }
        public DeliveryMethods DeliveryMethod { get; set; }
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins
{
    public class MediaPlugin
    {
        public LicenseAcquirer LicenseAcquirer { get; } = new LicenseAcquirer();
        public FrameworkElement VisualElement { get; set; }
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins.Primitives
{
    public enum DeliveryMethods
    {
        NotSpecified,
        ProgressiveDownload,
        Streaming,
        AdaptiveStreaming
    }

    [Flags]
    public enum LogLevel
    {
        Trace = 1,
        Warning = 2,
        Error = 4,
        Critical = 8,
        Fatal = 16
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins.Metadata { }
