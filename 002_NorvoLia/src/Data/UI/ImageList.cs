/*
 * Maps integer keys to WPF bitmap images, such as row state icons.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace NorvoLia.Data.UI
{
    public class ImageList : Dictionary<int, BitmapImage>
    {
    }
}
