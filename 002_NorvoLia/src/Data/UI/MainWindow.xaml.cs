/*
 * Main window of an updater for one named application. Command-line arguments pick the application
 * and the updater type, the registry gives its install folder, and buttons start Check, Install,
 * Update, Create Restore, Restore or Info on a PxFileUpdateWorker. Only one worker exists at a
 * time: every task button returns while TaskRunning is true, and the completion handler drops the
 * worker so the next click builds a fresh one. The worker reports through ProgressChanged, whose
 * negative percentages are codes that drive the progress bar, the text log and the icon state of
 * each file row in Items.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorvoLia.Data.Globalization;

namespace NorvoLia.Data.UI
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        string[] _args = null;
        private string _appNameToUpdate = string.Empty;
        private string _updaterType = "";
        private string _folderToUpdate = string.Empty;
        /// <summary>
        /// Icons are indexed by row state: 0 has no image, 1 is waiting, 2 is ok and 3 is error.
        /// The ProgressChanged handler sets these states.
        /// </summary>
        private ImageList _imgList = new ImageList();

        /// <summary>
        /// The current worker, which is null between tasks because RunWorkerCompleted resets it.
        /// </summary>
        private PxFileUpdateWorker _updTask = null;

        PxFindersCollection _finderColl = null;

        /// <summary>
        /// Nodes from the last check or update, kept so that Update can hand them to a newly built
        /// worker.
        /// </summary>
        NorvoLiaDiffNodesCollection _updNodes = null;

        UISettings _appSettings = null;

        #region Properties

        public ListViewFileItemsCollection Items { get; set; }

        public bool CheckUnversionedFiles
        {
            get
            {
                return (this.cbShowUnversioned.IsChecked==true);
            }
            set
            {
                this.cbShowUnversioned.IsChecked = value;
            }
        }

        /// <summary>
        /// Returns false when no worker exists, which is also the state after every completed task.
        /// </summary>
        public bool TaskRunning
        {
            get
            {
                if (this._updTask == null)
                    return false;

                return this._updTask.Running;
             }
        }

        #endregion

        public MainWindow()
        {
            _appSettings = UISettings.Instance;
            _appSettings.Initialize();

            this.InitializeComponent();

            this._finderColl = PxFindersCollection.Instance;

            // Key 0 holds null, so rows in state 0 show no icon.
            this._imgList.Add(0, null);
            this._imgList.Add(1, LoadImage("wait.png"));
            this._imgList.Add(2, LoadImage("ok.png"));
            this._imgList.Add(3, LoadImage("error.png"));

            BitmapImage bgImage = LoadImage("Background.jpg");
            ImageBrush bgBrush = new ImageBrush(bgImage);
            bgBrush.Opacity = 0.4;
            this.grMain.Background = bgBrush;

            BitmapImage logoImage = LoadImage("Logo.png");
            this.imgLogo.Source = logoImage;

            Items = new ListViewFileItemsCollection();
            Items.ImgList = this._imgList;

            // The window is its own binding source, so XAML bindings can reach Items and the other
            // properties.
            this.DataContext = this;

            CheckUnversionedFiles = false;
        }

#region Methods

        /// <summary>
        /// Loads a file from the application's Resources through a pack URI. Any exception yields
        /// null instead of propagating.
        /// </summary>
        private BitmapImage LoadImage(string filename)
        {
            BitmapImage image = null;

            try
            {
                image = new BitmapImage(new Uri("pack://application:,,,/Resources/"+filename));            
            }
            catch (System.Exception )
            {
                image = null;
            }

            return image;
        }

        /// <summary>
        /// Must run before the buttons are used, because it sets the application name and the
        /// folder that they pass to the worker.
        /// </summary>
        public void SetArgs(string[] args)
        {
            this._args = args;

            if (this._args != null)
            {
                if (this._args.Length > 0)
                {
                    foreach (string par in this._args)
                    {
                        // Each argument is lowercased and split on '=': "app=Foo" sets the name to
                        // "FOO", and "from=x" sets the updater type to "X". Arguments without '='
                        // are ignored, text after a second '=' is dropped, and a repeated key
                        // keeps its last value.
                        string[] data = par.ToLower().Split('=');
                        if (data.Length > 1)
                        {
                            if (data[0] == "app")
                            {
                                this._appNameToUpdate = data[1].ToUpper();
                            }
                            else if (data[0] == "from")
                            {
                                this._updaterType = data[1].ToUpper();
                            }
                        }
                    }
                }
            }

            Title = "NorvoLia - " + this._appNameToUpdate;

            // The install folder comes from PxRegistryManager for the upper-cased name. Install
            // falls back to a default folder when this is empty.
            this._folderToUpdate = PxRegistryManager.ReadInstallKey(this._appNameToUpdate);
        }

#endregion

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);       
        }

        /// <summary>
        /// Starts a check of the installed files. The list is emptied first so rows from the
        /// previous run do not stay on screen while the worker reports new nodes.
        /// </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            // Handlers are attached only when a new worker is created. The updater type from the
            // arguments is passed only by Check, Install and Update.
            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker(this._updaterType);
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
            }
            this._updTask.AppName = this._appNameToUpdate;
            this._updTask.DestinationFolder = this._folderToUpdate;
            this._updTask.CheckUnversionedFiles = CheckUnversionedFiles;

            this.Items.Fill(null);

            this._updTask.StartCheck();
        }

        /// <summary>
        /// Installs into the registry folder or a default one, and asks the worker for desktop and
        /// Start menu shortcuts.
        /// </summary>
        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker(this._updaterType);
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
            }

            // Without an install key the application goes under <ProgramFiles>\Velrazo\<APP>.
            string installFolder = this._folderToUpdate;
            if (string.IsNullOrEmpty(installFolder))
                installFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Velrazo", this._appNameToUpdate);

            this._updTask.AppName = this._appNameToUpdate;
            this._updTask.DestinationFolder = installFolder;
            this._updTask.CheckUnversionedFiles = CheckUnversionedFiles;
            this._updTask.CreateDesktopShortcut = true;
            this._updTask.CreateStartMenuShortcut = true;
            // Remembering the chosen folder lets later Update, Create Restore, Restore and Info
            // clicks target the new install.
            this._folderToUpdate = installFolder;

            this.Items.Fill(null);

            this._updTask.StartInstall();
        }

        private void btnGuide_Click(object sender, RoutedEventArgs e)
        {
            HelpWindow win = new HelpWindow();
            win.ShowDialog();
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            SettingsWindow win = new SettingsWindow();
            win.ShowDialog();
        }        

        /// <summary>
        /// Stages an update: the worker gets the application folder as its source and the
        /// NorvoLiaDef.UpdatePath subfolder of it as its destination, and the confirmation says the
        /// change applies at the next start.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            MessageBoxResult res = MessageBox.Show(this._appNameToUpdate + Locale.Instance["@_ will be update at the next start.\nContinue ?"], "Update", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res != MessageBoxResult.Yes)
                return;

            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker(this._updaterType);
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
                // The remembered nodes are passed only to a newly built worker. A worker that
                // still exists keeps its own UpdateFiles, which is what the list then shows.
                this._updTask.UpdateFiles = this._updNodes;
            }
            this.Items.Fill(this._updTask.UpdateFiles);
            this._updTask.AppName = this._appNameToUpdate;

            string updateDataFolder = Path.Combine(this._folderToUpdate, NorvoLiaDef.UpdatePath);

            this._updTask.SourceFolder = this._folderToUpdate;
            this._updTask.DestinationFolder = updateDataFolder;
            this._updTask.CheckUnversionedFiles = CheckUnversionedFiles;

            this._updTask.StartUpdate();
        }

        /// <summary>
        /// Builds a restore archive from the application folder. This button, Restore and Info
        /// build their worker without an updater type.
        /// </summary>
        private void btnCreateRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker();
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
            }
            this._updTask.AppName = this._appNameToUpdate;
            this._updTask.SourceFolder = this._folderToUpdate;
            this._updTask.CheckUnversionedFiles = CheckUnversionedFiles;

            this._updTask.StartCreateRestore();
        }

        /// <summary>
        /// Asks the user to close running instances and then to pick an archive folder. Nothing
        /// starts unless the picker closes with DialogResult true, which only its Select button
        /// sets.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            MessageBoxResult res = MessageBox.Show(Locale.Instance["@_Close all"] + " " + this._appNameToUpdate + " " + Locale.Instance["@_instances before restore.\nContinue ?"], "Restore", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res != MessageBoxResult.Yes)
                return;

            SelectRestoreFilesWindow win = new SelectRestoreFilesWindow();
            win.AppName = this._appNameToUpdate;            
            bool? confirm = win.ShowDialog();

            if (confirm != true)
                return;

            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker();
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
            }
            this._updTask.AppName = this._appNameToUpdate;
            this._updTask.DestinationFolder = this._folderToUpdate;
            // The archive is the zip named after the application inside the chosen folder, for
            // example FOO.zip for the app FOO.
            this._updTask.RestoreFile = Path.Combine(win.RestoreFolder.FullName, this._appNameToUpdate + ".zip");

            this._updTask.StartRestore();
        }

        /// <summary>
        /// Runs the worker's Info task against the current install folder.
        /// </summary>
        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            if (this.TaskRunning)
                return;

            if (this._updTask == null)
            {
                this._updTask = new PxFileUpdateWorker();
                this._updTask.RunWorkerStarted += _updTask_RunWorkerStarted;
                this._updTask.RunWorkerCompleted += _updTask_RunWorkerCompleted;
                this._updTask.ProgressChanged += _updTask_ProgressChanged;
            }
            this._updTask.AppName = this._appNameToUpdate;
            this._updTask.DestinationFolder = this._folderToUpdate;
            this._updTask.CheckUnversionedFiles = CheckUnversionedFiles;

            this._updTask.StartInfo();
        }

        /// <summary>
        /// Does nothing when no task runs; otherwise it asks the worker to stop.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (!this.TaskRunning)
                return;

            if (this._updTask != null)
                this._updTask.Stop();
        }

#region Task's event handlers

        /// <summary>
        /// Negative percentages are message codes, and the type of Tag depends on the code: -1
        /// carries the total as an int, -2 to -4 carry NodeData, -6 carries a file path, and any
        /// other value is a real progress position with text in Tag. The Tag is cast to NodeData up
        /// front, so data is null for every other kind of tag.
        /// </summary>
        private void _updTask_ProgressChanged(object sender, WPFBackgroundWorkerEventArgs e)
        {            
            NodeData data = e.Tag as NodeData;

            switch (e.Percentage)
            {
            case -1:
                {                    
                    tbData.Text = "";

                    this.pbStatus.Minimum = 0;
                    // Tag must be a boxed int here or the cast throws. It becomes the bar's
                    // maximum for the run, and the log is cleared.
                    this.pbStatus.Maximum = (int)e.Tag;
                    this.pbStatus.Value = 0;                                 
                }
                break;

            case -2:
                {
                    if (data != null)
                    {
                        // The index found in Items is used on lvUpdate.Items, so the list view
                        // must show Items in the same order. State 1 selects the wait icon for the
                        // node being processed.
                        int index = this.Items.IndexOf(data.Node);
                        if (index >= 0)
                        {
                            ((ListViewFileItem)this.lvUpdate.Items[index]).State = 1;
                        }
                    }
                }
                break;

            case -3:
                {
                    if (data != null)
                    {
                        int index = this.Items.IndexOf(data.Node);
                        if (index >= 0)
                        {
                            ListViewFileItem item = (ListViewFileItem)this.lvUpdate.Items[index];
                            // State 3 selects the error icon, the row keeps the worker's message,
                            // and the log gets a Failed line.
                            item.State = 3;
                            item.Message = data.Message;
                            tbData.AppendText(data.Node.FullPath + "...Failed\n");
                            tbData.ScrollToEnd();
                        }
                    }
                }
                break;

            case -4:
                {
                    // Uses the same lookup as code -2. State 2 selects the ok icon, and the log
                    // gets an Ok line.
                    if (data != null)
                    {
                        int index = this.Items.IndexOf(data.Node);
                        if (index >= 0)
                        {
                            ((ListViewFileItem)this.lvUpdate.Items[index]).State = 2;
                            tbData.AppendText(data.Node.FullPath + "...Ok\n");
                            tbData.ScrollToEnd();
                        }
                    }
                }
                break;
            case -5:
                {
                    if (this._updTask != null)
                    {
                        // The worker's node list has changed, so it is remembered for Update and
                        // the rows are rebuilt, which resets every row to state 0.
                        this._updNodes = this._updTask.UpdateFiles;
                        this.Items.Fill(this._updTask.UpdateFiles);
                    }
                }
                break;

            case -6:
                {                    
                    // Tag is a full path here, and only the file name is logged.
                    string fileName = e.Tag as string;
                    if (fileName != null)
                    {
                        tbData.AppendText("Checking file : " + Path.GetFileName(fileName) + "\n");
                        tbData.ScrollToEnd();
                    }
                }
                break;

            default:
                {                    
                    // Tag text is appended as it is, so it must carry its own line breaks. The
                    // percentage then sets the bar within the range set by code -1.
                    tbData.AppendText(e.Tag.ToString());
                    tbData.ScrollToEnd();

                    this.pbStatus.Value = e.Percentage;
                }
                break;
            }
        }

        private void _updTask_RunWorkerCompleted(object sender,WPFBackgroundWorkerEventArgs e)
        {
            // UpdateData marks a run whose node list should be shown: the bar is filled and the
            // nodes are remembered for a later Update.
            if (e.UpdateData)
            {
                this.pbStatus.Value = this.pbStatus.Maximum;

                this._updNodes = this._updTask.UpdateFiles;
                this.Items.Fill(this._updTask.UpdateFiles);                
            }

            // Always dropping the worker ends TaskRunning and makes the next button build a new
            // worker with its own settings and handlers.
            this._updTask = null;            
        }

        private void _updTask_RunWorkerStarted(object sender, WPFBackgroundWorkerEventArgs e)
        {
            // Clears the log at the start of each run.
            this.tbData.Text = string.Empty;
        }

#endregion
    }
}
