/*
 * Hosts the player: the page builds an L3Player, whose constructor reads the host's init params
 * from the startup arguments, and adds it to LayoutRoot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins;
using Microsoft.SilverlightMediaFramework.Plugins.Metadata;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;

namespace TelviFen
{
    public partial class MainPage : UserControl
    {
        public MainPage(Object sender, StartupEventArgs e)
        {
            // This must run first so that LayoutRoot exists before the player is added to it.
            InitializeComponent();
            L3Player smfPlayer = new L3Player(e);
            

            LayoutRoot.Children.Add(smfPlayer);
        }
    }
}
