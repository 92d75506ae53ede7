/*
 * Pairs a GameObject with a Vector2 kept apart from it: SetPosition changes only that stored
 * Vector2, never the object, and PlayAnimation just forwards to the object.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.SamplesFramework;

namespace FarseerPhysics
{
    class MarqueurSpawn
    {
        private Vector2 _position;
        private GameObject _gameObject;

        public MarqueurSpawn(GameObject gameObject, Vector2 position)
        {
            _position = position;
            _gameObject = gameObject;
        }

        public Vector2 GetPosition()
        {
            return _position;
        }

        /// <summary>
        /// Throws NullReferenceException if the constructor was given a null GameObject.
        /// </summary>
        public void PlayAnimation()
        {
            _gameObject.PlayAnimation();
        }

        public void SetPosition(Vector2 position)
        {
            _position = position;
        }
    }
}
