// Stand-in for the IIS Smooth Streaming client (Microsoft.Web.Media...), which no registry serves:
// only what TelviFen calls. No media is fetched or decoded, and no log is sent.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Web.Media.Diagnostics;
using Microsoft.Web.Media.SmoothStreaming;

namespace Microsoft.Web.Media.SmoothStreaming
{
    public class SmoothStreamingMediaElement : FrameworkElement
    {
        public Uri SmoothStreamingSource { get; set; }

        /// <summary>
        /// The logging plugins attached to this element.
        /// </summary>
        public List<AdvancedLoggingPlugin> AdvancedLoggingPlugins { get; } = new List<AdvancedLoggingPlugin>();
    }
}

namespace Microsoft.Web.Media.Diagnostics
{
    public class AdvancedLoggingPlugin
    {
        private SmoothStreamingMediaElement element;

        public List<string> ApplicationLogUrls { get; set; }
        public TimeSpan TimerInterval { get; set; }

        /// <summary>
        /// Attaches the plugin to the element it is given.
        /// </summary>
        public SmoothStreamingMediaElement SmoothStreamingMediaElement
        {
            get
            {
                return element;
            }
            set
            {
                element = value;
                element.AdvancedLoggingPlugins.Add(this);
            }
        }
    }
}
