/*
 * Holds one level layer for XmlSerializer: Name and Visible are read as XML attributes, Items and
 * ScrollSpeed as child elements.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace FarseerPhysics.Gleed
{
    public class Layer
    {
        [XmlAttribute]
        public String Name;

        [XmlAttribute]
        public Boolean Visible;
       
        public List<Item> Items;

        public Vector2 ScrollSpeed;
    }
}
