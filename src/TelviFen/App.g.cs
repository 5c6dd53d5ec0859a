// What Silverlight's build generates from App.xaml.

namespace TelviFen
{
    public partial class App : System.Windows.Application
    {
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/TelviFen;component/App.xaml", System.UriKind.Relative));
        }
    }
}
