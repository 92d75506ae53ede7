/*
 * A name and string value pair read from XML, with the name as an attribute.
 */
using System.Xml;
using System.Xml.Serialization;

namespace FarseerPhysics.Gleed
{
    public class Property
    {
        [XmlAttribute]
        public string Name;

        [XmlElement(ElementName = "string")]
        public string StringValue;

    }
}
