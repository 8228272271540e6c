/*
 * Dialog that lists the restore archives of one application, each a subfolder of
 * <ApplicationData>\<AppName>\OldVersions, and lets the user pick one or delete one or all of
 * them. AppName has to be set before the window is first activated, because the list is loaded
 * then and only once. Selecting stores the folder in RestoreFolder and closes with DialogResult
 * true. Closing any other way leaves DialogResult unset, so ShowDialog returns false.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using NorvoLia.Data.Globalization;

namespace NorvoLia.Data.UI
{
    /// <summary>
    /// Logica di interazione per SelectRestoreFilesWindow.xaml
    /// </summary>
    public partial class SelectRestoreFilesWindow : Window
    {
        /// <summary>
        /// Null until the first UpdateList call; OnActivated relies on this to load the list only
        /// once.
        /// </summary>
        ObservableCollection<DirData> _directories = null;

#region Properties

        /// <summary>
        /// Get/Set the application name
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// Get the directory containing the selected file
        /// </summary>
        public DirectoryInfo RestoreFolder { get; set; }

#endregion

#region Constructors / Initializers

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectRestoreFilesWindow()
        {
            InitializeComponent();

            ImageBrush bgBrush = new ImageBrush(LoadImage("Background.jpg"));
            bgBrush.Opacity = 0.4;
            this.grMain.Background = bgBrush;            
        }

        private BitmapImage LoadImage(string filename)
        {
            BitmapImage image = null;

            try
            {
                image = new BitmapImage(new Uri("pack://application:,,,/Resources/" + filename));
            }
            catch (Exception )
            {
                image = null;
            }

            return image;
        }

#endregion

#region Event handlers

#region this

        /// <summary>
        /// Activation happens again each time the window regains focus, and the null check keeps
        /// the list from being reloaded every time.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (this._directories != null)
                return;

            UpdateList();
        }

#endregion

#region buttons

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbVersions.SelectedItem == null)
                return;

            MessageBoxResult res = MessageBox.Show(Locale.Instance["@_Restore the selected archive ?"], "Restore", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res != MessageBoxResult.Yes)
                return;

            // Only a DirData entry with a directory is accepted; anything else leaves the dialog
            // open.
            DirData dd = this.lbVersions.SelectedItem as DirData;
            if (dd == null)
                return;

            if (dd.Info == null)
                return;

            this.RestoreFolder = dd.Info;

            DialogResult = true;
            Close();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbVersions.SelectedItem == null)
                return;

            DirData dd = this.lbVersions.SelectedItem as DirData;
            if (dd == null)
                return;

            MessageBoxResult res = MessageBox.Show(Locale.Instance["@_Delete the selected archive ?"], "Delete", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res != MessageBoxResult.Yes)
                return;

            try
            {
                // The recursive delete removes the whole archive folder. The list is reloaded only
                // when the delete succeeds, and any error is shown in a message box.
                Directory.Delete(dd.Info.FullName, true);
                UpdateList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }        
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (this._directories == null)
                return;

            if (this._directories.Count <= 0)
                return;

            MessageBoxResult res = MessageBox.Show(Locale.Instance["@_Delete all archives ?"], "Clear", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res != MessageBoxResult.Yes)
                return;

            try
            {
                // If one deletion throws, the loop stops, the remaining folders are kept, the
                // error is shown and the list is not reloaded.
                foreach (DirData dd in this._directories)
                {
                    Directory.Delete(dd.Info.FullName, true);                    
                }
                UpdateList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }      
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

#endregion

#endregion

#region Methods

        /// <summary>
        /// Always replaces the collection, so after the first call _directories is never null, even
        /// when nothing is found. ItemsSource is set only when the OldVersions folder exists;
        /// otherwise the list box keeps whatever it showed before.
        /// </summary>
        private void UpdateList()
        {
            this._directories = new ObservableCollection<DirData>();

            // For the app FOO this is <ApplicationData>\FOO\OldVersions, and each direct subfolder
            // is one archive.
            string spath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + this.AppName + Path.DirectorySeparatorChar + "OldVersions";

            if (Directory.Exists(spath))
            {
                DirectoryInfo di = new DirectoryInfo(spath);

                foreach (DirectoryInfo subdi in di.GetDirectories())
                {
                    _directories.Add(new DirData(subdi));
                }

                this.lbVersions.ItemsSource = _directories;
            }     
        }

#endregion        
    }

    /// <summary>
    /// A list box entry wrapping one archive folder. Description gives the folder's creation date
    /// and time in the current culture's short formats, or an empty string when there is no folder.
    /// </summary>
    public class DirData
    {
        public DirData()
        {            
        }

        public DirData(DirectoryInfo info)
        {
            this.Info = info;
        }

        public DirectoryInfo Info { get; private set; }

        public string Description
        {
            get
            {
                if (this.Info == null)
                    return "";

                return "Date: " + this.Info.CreationTime.ToShortDateString() + " - Time: " + this.Info.CreationTime.ToShortTimeString();
            }
        }
    }
}
