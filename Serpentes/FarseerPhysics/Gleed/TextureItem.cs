/*
 * Item of a level file that draws a texture: the texture path names the item's kind, and the
 * other public fields are the editor's settings that Level.LoadData and GameObject read.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Gleed
{
    public class TextureItem : Item
    {
        public string texture_filename;
        public Vector2 Origin;
        public Vector2 Scale;
        public float Rotation;
        public float timeAnimation;
        public bool isLooped;
        public bool isVisible;
        public bool isPhysical;
        public bool isStatic;
        public float Density;
        public float vitesseSlider;
        public float radius;
        public float RotationRoue;
        public bool goLeft;
    }
}
