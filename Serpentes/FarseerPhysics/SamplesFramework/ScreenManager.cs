/*
 * The game component that holds the screens. A screen added once the manager is initialized
 * loads its content at once; each frame the manager updates its screens, the top one first, and
 * draws them on a cleared back buffer, the bottom one first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.SamplesFramework
{
    public class ScreenManager : DrawableGameComponent
    {
        private List<GameScreen> _screens = new List<GameScreen>();
        private bool _isInitialized;

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _isInitialized = true;
        }

        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            if (_isInitialized)
            {
                screen.LoadContent();
            }
            _screens.Add(screen);
        }

        public override void Update(GameTime gameTime)
        {
            bool coveredByOtherScreen = false;
            for (int i = _screens.Count - 1; i >= 0; i--)
            {
                _screens[i].Update(gameTime, coveredByOtherScreen, coveredByOtherScreen);
                coveredByOtherScreen = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            foreach (GameScreen screen in _screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }
    }
}
