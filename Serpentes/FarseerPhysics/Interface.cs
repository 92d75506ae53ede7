/*
 * A screen element that draws one Animation at a fixed position. Draw opens and closes its own
 * SpriteBatch pass with the camera view, so it must be called outside any other Begin and End on
 * the same batch. SetActive sets a flag that starts false. Draw does not read that flag, so
 * callers check HasToBeDrawn themselves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.SamplesFramework;

namespace FarseerPhysics
{
    class Interface
    {
        Vector2 _position;
        Animation _animation;
        private bool _hasToBeDrawn;

        public Interface(Animation animation, Vector2 position)
        {
            _animation = animation;
            _position = position;
        }

        public void Update(GameTime gameTime)
        {
            _animation.Update(gameTime);
        }

        public Vector2 GetPosition()
        {
            return _position;
        }

        public void Draw(Camera2D camera, SpriteBatch spriteBatch)
        {            
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, null, null, null, null,
                                camera.GetView(new Vector2(1,1)));

            // The position uses the same 0.375 factor as GameObject, with rotation zero and a
            // fixed scale of 0.76.
            spriteBatch.Draw(_animation.GetTexture(), _position * 0.375f, null, Color.White, 0f, _animation.GetOrigin(), 0.76f, SpriteEffects.None, 1);
            spriteBatch.End();
        }

        public bool HasToBeDrawn()
        {
            return _hasToBeDrawn;
        }

        public void SetActive()
        {
            _hasToBeDrawn = true;
        }
    }
}
