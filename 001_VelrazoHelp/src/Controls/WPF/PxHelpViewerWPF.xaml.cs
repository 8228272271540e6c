/*
 * WPF control that shows a help manager: the tree view is bound to the manager's contents nodes,
 * and a browser control shows the file of its current topic. Tree selection and GotoHome both call
 * Show on the manager. The page moves only when the manager raises PropertyChanged for
 * CurrentItem, or when a manager is first assigned.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Velrazo.Help.Controls.WPF
{
    /// <summary>
    /// Interaction logic for PxHelpViewerWPF.xaml
    /// </summary>
    public partial class PxHelpViewerWPF : UserControl
    {
        private IPxHelpManager _modelView;

        public PxHelpViewerWPF()
        {
            this.InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Help manager shown: its contents in the tree, its current topic in the page view
        /// </summary>
        public IPxHelpManager ModelView
        {
            get { return _modelView; }
            set
            {
                // Unhooking the old manager first keeps its notices from driving this control's
                // page after a swap.
                if (_modelView != null) _modelView.PropertyChanged -= ModelView_PropertyChanged;
                _modelView = value;
                // The tree is cleared before the null check, so assigning null leaves an empty
                // tree.
                tvToc.ItemsSource = null;
                if (_modelView == null) return;
                _modelView.PropertyChanged += ModelView_PropertyChanged;
                tvToc.ItemsSource = _modelView.Toc.Nodes;
                ShowCurrentItem();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Show the first root node of the contents
        /// </summary>
        public void GotoHome()
        {
            if (_modelView == null) return;
            if (_modelView.Toc.Nodes.Count <= 0) return;
            IPxHelpTocItem home = _modelView.Toc.Nodes[0];
            if (home.HelpItem != null) _modelView.Show(home.HelpItem.ID);
        }

        private void ShowCurrentItem()
        {
            IPxHelpItem item = _modelView.CurrentItem;
            if (item == null) return;
            // The filename is made absolute because the Uri needs an absolute path; a relative
            // name resolves against the process's current directory.
            wbPage.Navigate(new Uri(System.IO.Path.GetFullPath(item.Filename)));
        }
        #endregion

        #region Events

        private void ModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property notices are ignored.
            if (e.PropertyName == "CurrentItem") ShowCurrentItem();
        }

        private void tvToc_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IPxHelpTocItem node = e.NewValue as IPxHelpTocItem;
            // A cleared selection, or a node without a page, changes nothing.
            if (node == null || node.HelpItem == null) return;
            _modelView.Show(node.HelpItem.ID);
        }
        #endregion
    }
}
