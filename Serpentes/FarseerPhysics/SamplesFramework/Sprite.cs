/*
 * Pairs a texture with the origin it is drawn around; given only a texture, the origin is its
 * centre, so a 64×32 texture gets (32, 16).
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.SamplesFramework
{
    public struct Sprite
    {
        public Texture2D Texture;
        public Vector2 Origin;
        public Sprite(Texture2D texture, Vector2 origin)
        {
            Texture = texture;
            Origin = origin;
        }
        public Sprite(Texture2D sprite)
        {
            Texture = sprite;
            Origin = new Vector2(sprite.Width / 2f, sprite.Height / 2f);
        }
    }
}
