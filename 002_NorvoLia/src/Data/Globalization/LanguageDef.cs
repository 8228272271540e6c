/*
 * Plain data holder for one selectable language: its name, which LanguageProvider matches against
 * three-letter ISO language names, an optional flag image path, and whether it is the default.
 */
namespace NorvoLia.Data.Globalization
{
    public class LanguageDef
    {
        private string _name = string.Empty;
        private string _image;
        private bool _isDefault;

        public LanguageDef()
        {
        }

        public string Name
        {
            get{return _name;}
            set { _name = value; }
        }

        public string Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set {  _isDefault = value; }
        }
    }
}
