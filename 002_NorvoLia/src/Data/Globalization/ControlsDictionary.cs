using System.Collections.Generic;

namespace NorvoLia.Data.Globalization
{
    /// <summary>
    /// Describes a dictionary used to store control's strings
    /// </summary>
    public class ControlsDictionary : Dictionary<object, ControlStrings>
    {
    }

}
