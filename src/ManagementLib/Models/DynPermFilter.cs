using System.Collections.Generic;

namespace ManagementLib.Models
{
    /// <summary>
    /// A dynamic permission template, stored as JSON: the attribute conditions it filters on.
    /// </summary>
    public class DynPermFilter
    {
        public List<DynPermAttribute> attributes { get; set; }
    }

    /// <summary>
    /// An attribute condition of a template: the attribute's Type and the value pairs it allows.
    /// </summary>
    public class DynPermAttribute
    {
        public string Type { get; set; }
        public List<DynPermValPair> Values { get; set; }
    }

    /// <summary>
    /// A value, or a range from AttributeValue1 to AttributeValue2.
    /// </summary>
    public class DynPermValPair
    {
        public string AttributeValue1 { get; set; }
        public string AttributeValue2 { get; set; }
    }
}
