namespace NorvoLia.Data.Globalization
{
    /// <summary>
    /// Define a couple of strings used for a control : text and tooltip
    /// </summary>    
    public class ControlStrings
    {
        /// <summary>
        /// Both start empty, so a property never set reads as an empty string rather than null. A
        /// null passed to a constructor or setter is stored as is.
        /// </summary>
        private string _text = string.Empty;
        private string _toolTip = string.Empty;

        #region Constructors / Initializers

        /// <summary>
        /// Constructor
        /// </summary>
        public ControlStrings()
        {
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text of the anchor</param>
        public ControlStrings(string text)
        {
            // The tooltip keeps its empty default.
            _text = text;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text of the anchor</param>
        /// <param name="tooltip">THe tooltip text</param>
        public ControlStrings(string text, string tooltip)
        {
            _text = text;
            _toolTip = tooltip;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get/Set the text
        /// </summary>
        public string Text
        {
            get{return _text;}
            set{_text = value;}
        }

        /// <summary>
        /// Get/Set the tooltip text
        /// </summary>
        public string ToolTip
        {
            get{return _toolTip;}
            set{_toolTip = value;}
        }

        #endregion
    }

}
