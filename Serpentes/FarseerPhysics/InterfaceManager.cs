/*
 * Drives the first level's tutorial display: a full-screen explicative image the player steps
 * through, and hint markers placed in the level. The constructor loads the hint animation and the
 * explicative image. AddMarqueurInterface builds markers from the loaded animation, and Update,
 * DrawCurrentMarqueur and the position getters all act on the marker at _index. Each
 * PassedTheExplicativeImage call moves the image sequence on, and HasPassedTheExplicativeImage
 * reports when it is finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;
using FarseerPhysics.SamplesFramework;

namespace FarseerPhysics
{
    internal class InterfaceManager
    {
        private bool _hasPassedTheExplicativeImage; // is true once the player has passed the last explicative image
        private Animation _explicativeImage;
        private SpriteBatch _spriteBatch;
        private ArrayList _animationInterface;
        private ArrayList _marqueurInterface;
        /// <summary>
        /// Index of the marker used by Update, the draw call and the getters; it starts at 0, so at
        /// least one marker must be added before any of them is called.
        /// </summary>
        private int _index;
        /// <summary>
        /// Selects which loaded animation new markers use; at 0 it picks tuto_1, the only one
        /// loaded.
        /// </summary>
        private int _indexAnimation;
        private bool _passedTheFirstImage; // is false only before the client has
        // passed the tutorial first explicative screen

        /// <summary>
        /// Creates the manager and loads the tutorial animations of the first level
        /// </summary>
        /// <param name="loader"></param>
        /// <param name="spriteBatch"></param>
        public InterfaceManager(Loader loader, SpriteBatch spriteBatch)
        {
            _spriteBatch = spriteBatch;

            _marqueurInterface = new ArrayList();
            _animationInterface = new ArrayList();

            Animation animationTuto1 = new Animation();
            animationTuto1.Initialize("tuto_1", loader, 1, true, new Vector2(float.NegativeInfinity, 0));
            _animationInterface.Add(animationTuto1);

            _explicativeImage = new Animation();
            _explicativeImage.Initialize("explicative_image", loader, 1, false, new Vector2(float.NegativeInfinity, 0));
        }

        /// <summary>
        /// Returns _hasPassedTheExplicativeImage ou false if not,
        /// </summary>
        /// <returns></returns>
        public bool HasPassedTheExplicativeImage()
        {
            return _hasPassedTheExplicativeImage;
        }

        /// <summary>
        /// Draws the explicative _image if it is still in screen. This image is only displayed 
        /// when the player loads level 1.
        /// </summary>
        public void DrawExplicativeImage(GameTime gameTime)
        {
            // Opens and closes its own sprite batch, so it must be called outside any Begin/End
            // pair on the same SpriteBatch, since XNA rejects a nested Begin.
            if (_explicativeImage.IsDrawable)
            {
                _explicativeImage.Update(gameTime);
                _spriteBatch.Begin();
                _spriteBatch.Draw(_explicativeImage.GetTexture(), Vector2.Zero, Color.White);
                _spriteBatch.End();
            }
        }

        /// <summary>
        /// Call this method whenever you want to pass to the next 
        /// explicative image. (For the tutorial level)
        /// </summary>
        public void PassedTheExplicativeImage()
        {
            //Displays an image, with the wheel limits when the player loads level 1
            if (_passedTheFirstImage)
            {
                _hasPassedTheExplicativeImage = true;
            }

            // This check comes after the first block, so one call cannot finish both steps: the
            // first call only moves the image to its next frame, and the second marks the image as
            // passed.
            if (!_passedTheFirstImage)
            {
                _explicativeImage.NextFrame();
                _passedTheFirstImage = true;
            }
        }

        public Vector2 GetPositionCurrentMarqueur()
        {
            return ((Interface)_marqueurInterface[_index]).GetPosition();
        }

        public Interface GetCurrentMarqueur()
        {
            return (Interface)_marqueurInterface[_index];
        }

        /// <summary>
        /// Add the Marqueur interface.
        /// </summary>
        /// <param name="position"></param>
        public void AddMarqueurInterface(Vector2 position)
        {
            _marqueurInterface.Add(new Interface((Animation)_animationInterface[_indexAnimation], position));
        }

        /// <summary>
        /// Sets the current marker active on every call, then draws it with the caller's camera and
        /// sprite batch rather than the manager's own.
        /// </summary>
        public void DrawCurrentMarqueur(Camera2D camera, SpriteBatch spriteBatch)
        {

            ((Interface)_marqueurInterface[_index]).SetActive();
            ((Interface)_marqueurInterface[_index]).Draw(camera, spriteBatch);
        }
        public void Update(GameTime gameTime)
        {
            ((Interface)_marqueurInterface[_index]).Update(gameTime);
        }
    }
}
