/*
 * Data classes that XML deserialization fills with level items read from the editor file. The
 * abstract Item carries a name, a visibility flag and a position, and nested subclasses add
 * rectangle, circle or path shape data.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace FarseerPhysics.Gleed
{
    /// <summary>
    /// XmlInclude lists each subclass so the serializer can read them wherever an Item is declared.
    /// </summary>
    [XmlInclude(typeof(Item.RectangleItem))]
    [XmlInclude(typeof(Item.CircleItem))]
    [XmlInclude(typeof(Item.PathItem))]
    [XmlInclude(typeof(TextureItem))]
    public abstract class Item
    {
        /// <summary>
        /// Name and Visible are read from XML attributes; the other public fields are read from
        /// child elements.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Name;

        [System.Xml.Serialization.XmlAttribute]
        public bool Visible;

        public Vector2 Position;

        public class RectangleItem : Item
        {
            public float Width;
            public float Height;
            public Color FillColor;
        }

        public class CircleItem : Item
        {
            public float Radius;
            public Color FillColor;
        }

        /// <summary>
        /// PathItem can be used for a path or a polygon
        /// </summary>
        public class PathItem : Item
        {
            public Vector2[] LocalPoints;
            public Vector2[] WorldPoints;
            public bool IsPolygon;
            public int LineWidth;
            public Color LineColor;
        }
    }
}
