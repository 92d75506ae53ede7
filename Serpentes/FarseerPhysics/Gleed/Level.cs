/*
 * Holds one level's settings as public fields that XmlSerializer maps. Name and Visible are XML
 * attributes, the rest child elements, and Layers holds the level's layers.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace FarseerPhysics.Gleed
{
    public class Level
    {

	    [XmlAttribute]
	    public string Name;

	    [XmlAttribute]
	    public bool Visible;

	    public string ContentRootFolder;
	    public float DensityDana;
	    public Vector2 VitesseDana;
	    public Vector2 PositionDana;
	    public Vector2 GravityDana;
	    public Vector2 ImpulseDana;
	    public int TailleMetre;
	    public Vector2 Gravity;
	    public Vector2 AccelerationCamera;

	    public List<Layer> Layers;

    }// End Level
}// End FarseerPhysics.Gleed
