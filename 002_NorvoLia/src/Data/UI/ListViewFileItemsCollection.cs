/*
 * Observable list of ListViewFileItem wrappers around diff nodes, with one shared ImageList handed
 * to every item so each can show a state icon.
 */
using NorvoLia.Data.Globalization;
using System;
using System.Windows;

namespace NorvoLia.Data.UI
{
    public class ListViewFileItemsCollection : System.Collections.ObjectModel.ObservableCollection<ListViewFileItem>
    {
        protected ImageList _imgList;

        public ListViewFileItemsCollection()
        {
        }

        public ImageList ImgList
        {
            get
            {
                return this._imgList;
            }
            set
            {
                // Setting the list also updates items already present, not only the ones Fill adds
                // later.
                this._imgList = value;
                foreach (ListViewFileItem item in this)
                {
                    item.ImgList = value;
                }
            }
        }

        /// <summary>
        /// Clears the list first, so a null argument leaves it empty, which callers use to clear
        /// the view. Each new item starts in state 0.
        /// </summary>
        public void Fill(NorvoLiaDiffNodesCollection nodes)
        {           
            this.Clear();

            if (nodes == null)
                return;

            foreach (NorvoLiaDiffNode node in nodes)
            {
                ListViewFileItem item = new ListViewFileItem(node, 0);
                item.ImgList = this.ImgList;
                this.Add(item);
            }        
        }

        /// <summary>
        /// Returns the index of the item holding the given node
        /// </summary>
        public int IndexOf(NorvoLiaDiffNode node)
        {
            // A linear scan compares each item's Node with ==, then the base IndexOf(item) gives
            // its position; the method returns -1 when no item matches.
            foreach (ListViewFileItem item in this)
            {
                if (item.Node == node)
                {
                    return this.IndexOf(item);
                }
            }

            return -1;
        }
    }
}
