/*
 * Wraps a NorvoLiaDiffNode as a bindable list row: path and version properties read and write
 * straight through to the node, while a state index and an image list together pick the row's
 * icon. Every setter raises PropertyChanged so bound views refresh, and changing either the state
 * or the list also announces Image, because that value is computed from both rather than stored.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Velrazo.Help;
using NorvoLia.Data.Globalization;

namespace NorvoLia.Data.UI
{
    public class ListViewFileItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Index into the image list; values outside 0 to Count-1 yield no image.
        /// </summary>
        protected int _state;
        protected NorvoLiaDiffNode _node;
        protected ImageList _imgList;
        protected string _message = "";

        public ListViewFileItem()
        {
        }

        public ListViewFileItem(NorvoLiaDiffNode node, int state)
        {
            Node = node;
            State = state;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged!=null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public int State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                OnPropertyChanged("State");
                OnPropertyChanged("Image");
            }
        }

        public NorvoLiaDiffNode Node
        {
            get
            {
                return _node;
            }
            set
            {
                _node = value;
                OnPropertyChanged("Node");
            }
        }

        /// <summary>
        /// Reads and writes pass through to the node, so Node must be set first; after the
        /// parameterless constructor it is null and these accessors throw.
        /// </summary>
        public string FullPath
        {
            get
            {
                return _node.FullPath;
            }
            set
            {
                _node.FullPath = value;
                OnPropertyChanged("FullPath");
            }
        }

        public string CurrVersion
        {
            get
            {
                return _node.CurrVersion;
            }
            set
            {
                _node.CurrVersion = value;
                OnPropertyChanged("CurrVersion");
            }
        }

        public string NewVersion
        {
            get
            {
                return _node.NewVersion;
            }
            set
            {
                _node.NewVersion = value;
                OnPropertyChanged("NewVersion");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public ImageList ImgList
        {
            get
            {
                return _imgList;
            }
            set
            {
                _imgList = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Example: with three images, State 2 returns the third image, while State 3, State -1 or
        /// a missing list return null.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                if (ImgList==null)
                    return null;
                if (State<0 || State>=ImgList.Count)
                    return null;
                return ImgList[State];
            }
            // The assigned value is discarded; setting only tells bound views to re-read the
            // computed image.
            set
            {
                OnPropertyChanged("Image");
            }
        }
    }
}
