/*
 * Lets the user pick the interface language, Italian or English, and stores it in the shared
 * UISettings instance. The window reads the current language at construction and checks the
 * matching radio button; each radio handler writes the choice straight to the settings, and OK
 * also sets the dialog result to true.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorvoLia.Data.UI
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        UISettings _appSettings;
        /// <summary>
        /// The codes in use are "ita" and "eng".
        /// </summary>
        protected string _currentLanguage = "ita";
        public SettingsWindow()
        {
            this.InitializeComponent();

            ImageBrush imgb = new ImageBrush(this.LoadImage("Background.jpg"));
            imgb.Opacity = 0.4;
            grMain.Background = imgb;

            _appSettings = UISettings.Instance;
            CurrentLanguage = _appSettings.CurrentLanguage;
        }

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

        #region Properties

        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set 
            {  
                _currentLanguage = value;
                // Any value other than "ita", null included, checks the English button.
                if (_currentLanguage == "ita")
                    rbIta.IsChecked = true;
                else rbEng.IsChecked = true;
            }
        }
        #endregion
        #region Events

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close; the language is saved again even though the radio
            // handlers have already stored it.
            this.DialogResult = true;
            _appSettings.CurrentLanguage = _currentLanguage;
            this.Close();
        }

        private void rbIta_Checked(object sender, RoutedEventArgs e)
        {
            _currentLanguage = "ita";
            _appSettings.CurrentLanguage = _currentLanguage;
        }

        private void rbEng_Checked(object sender, RoutedEventArgs e)
        {
            _currentLanguage = "eng";
            _appSettings.CurrentLanguage = _currentLanguage;
        }
        #endregion
    }
}
