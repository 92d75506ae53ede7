/*
 * Holds a world position for a sound marker, read and replaced through its getter and setter.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    class MarqueurSon
    {
        private Vector2 _position;

        public MarqueurSon(Vector2 position)
        {
            _position = position;
        }

        public Vector2 GetPosition()
        {
            return _position;
        }

        public void SetPosition(Vector2 position)
        {
            _position = position;
        }
    }
}
