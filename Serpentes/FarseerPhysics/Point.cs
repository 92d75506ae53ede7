/*
 * Holds a Vector2 and a float _vitesse that only the constructor sets; GetPosition returns a
 * struct copy, so callers cannot change the stored position.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    class Point
    {
        private Vector2 _position;
        private float _vitesse;

        public Point(Vector2 position, float vitesse)
        {
            _position = position;
            _vitesse = vitesse;
        }

        public Vector2 GetPosition()
        {
            return _position;
        }

        public float GetVitesse()
        {
            return _vitesse;
        }

    }
}
