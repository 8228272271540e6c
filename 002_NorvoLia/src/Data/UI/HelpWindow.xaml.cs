/*
 * Shows the application help in a window: the constructor sets a faded background image, and on
 * initialization an HTML help manager is created from the configured help path, attached to the
 * browser control and sent to its home page.
 */
using Velrazo.Help;
using Velrazo.Help.Controls;
using Velrazo.Help.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorvoLia.Data.UI
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        private IPxHelpManager _helpManager;

        public HelpWindow()
        {
            this.InitializeComponent();

            ImageBrush imgb = new ImageBrush(this.LoadImage("Background.jpg"));
            imgb.Opacity = 0.4;
            grMain.Background = imgb;

        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            _helpManager = PxHelpManagerFactory.CreateHelpManager("HTML");
            _helpManager.Initialize(UISettings.Instance.HelpPath, false);
            wbHelp.ModelView = _helpManager;
            wbHelp.GotoHome();
        }

        /// <summary>
        /// Loads an image packed in the application's Resources folder and returns null when the
        /// resource cannot be loaded.
        /// </summary>
        private BitmapImage LoadImage(string filename)
        {
            BitmapImage bi = null;

            try
            {
                bi = new BitmapImage(new Uri("pack://application:,,,/Resources/" + filename));
            }
            catch (Exception e)
            {
                bi = null;
            }
            return bi;
        }
    }
}
