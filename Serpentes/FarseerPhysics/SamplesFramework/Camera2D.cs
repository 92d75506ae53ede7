/*
 * A 2D camera whose position, in display units, is put at the centre of the screen. While it
 * tracks a body it moves toward that body, within its minimum and maximum positions, and it
 * zooms about the screen centre. GetView gives the view of a layer that scrolls at another speed,
 * for parallax.
 */
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics.SamplesFramework
{
    public class Camera2D
    {
        private Vector2 _screenCenter;
        private Vector2 _currentPosition;
        private Vector2 _targetPosition;
        private Body _trackingBody;
        private bool _positionTracking;

        public Camera2D(GraphicsDevice graphicsDevice)
        {
            _screenCenter = new Vector2(graphicsDevice.Viewport.Width / 2f, graphicsDevice.Viewport.Height / 2f);
            Zoom = 1f;
            MinPosition = new Vector2(float.MinValue, float.MinValue);
            MaxPosition = new Vector2(float.MaxValue, float.MaxValue);
        }

        public float Zoom { get; set; }

        public Vector2 MinPosition { get; set; }

        public Vector2 MaxPosition { get; set; }

        /// <summary>
        /// Setting a position moves the camera there at once, within its bounds.
        /// </summary>
        public Vector2 Position
        {
            get { return _currentPosition; }
            set
            {
                _targetPosition = Vector2.Clamp(value, MinPosition, MaxPosition);
                _currentPosition = _targetPosition;
            }
        }

        /// <summary>
        /// Setting a body also turns tracking on; without a body there is no tracking.
        /// </summary>
        public Body TrackingBody
        {
            get { return _trackingBody; }
            set
            {
                _trackingBody = value;
                _positionTracking = value != null;
            }
        }

        public bool EnablePositionTracking
        {
            get { return _positionTracking; }
            set { _positionTracking = value && _trackingBody != null; }
        }

        public Matrix View
        {
            get { return GetView(Vector2.One); }
        }

        /// <summary>
        /// The view of a layer that moves by scrollSpeed times the camera's position: (1, 1) is the
        /// play layer, smaller speeds are further back.
        /// </summary>
        public Matrix GetView(Vector2 scrollSpeed)
        {
            Vector2 position = _currentPosition * scrollSpeed;
            return Matrix.CreateTranslation(-position.X, -position.Y, 0f) *
                   Matrix.CreateScale(Zoom, Zoom, 1f) *
                   Matrix.CreateTranslation(_screenCenter.X, _screenCenter.Y, 0f);
        }

        /// <summary>
        /// Moves the camera by an amount given in simulation units.
        /// </summary>
        public void MoveCamera(Vector2 amount)
        {
            Position = _currentPosition + ConvertUnits.ToDisplayUnits(amount);
        }

        public void Jump2Target()
        {
            UpdateTarget();
            _currentPosition = _targetPosition;
        }

        public void Update(GameTime gameTime)
        {
            UpdateTarget();
            float amount = Math.Min(1f, 10f * (float)gameTime.ElapsedGameTime.TotalSeconds);
            _currentPosition = Vector2.Lerp(_currentPosition, _targetPosition, amount);
        }

        private void UpdateTarget()
        {
            if (_positionTracking)
            {
                _targetPosition = Vector2.Clamp(ConvertUnits.ToDisplayUnits(_trackingBody.Position), MinPosition, MaxPosition);
            }
        }
    }
}
