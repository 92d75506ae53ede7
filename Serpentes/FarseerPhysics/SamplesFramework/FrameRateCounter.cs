/*
 * Counts the frames drawn during each second and draws the last second's count on screen with a
 * font that the content pipeline builds from a system font.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics.SamplesFramework
{
    public class FrameRateCounter : DrawableGameComponent
    {
        private SpriteBatch _spriteBatch;
        private SpriteFont _font;
        private TimeSpan _elapsedTime = TimeSpan.Zero;
        private int _frameCounter;

        /// <summary>
        /// The count from the last full second, which is what Draw shows; it stays 0 until the
        /// first second has passed.
        /// </summary>
        private int _frameRate;

        public FrameRateCounter(ScreenManager screenManager)
            : base(screenManager.Game)
        {
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _font = Game.Content.Load<SpriteFont>("Fonts/frameRateCounterFont");
        }

        public override void Update(GameTime gameTime)
        {
            _elapsedTime += gameTime.ElapsedGameTime;
            if (_elapsedTime >= TimeSpan.FromSeconds(1))
            {
                // Subtracting one second rather than resetting to zero keeps the overshoot, so
                // 1.016 s elapsed leaves 0.016 s toward the next second.
                _elapsedTime -= TimeSpan.FromSeconds(1);
                _frameRate = _frameCounter;
                _frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Frames are counted here, not in Update, because with a fixed time step Update can
            // run several times per Draw when frames are slow.
            _frameCounter++;
            _spriteBatch.Begin();
            _spriteBatch.DrawString(_font, "fps: " + _frameRate, new Vector2(20f, 690f), Color.White);
            _spriteBatch.End();
        }
    }
}
