/*
 * A screen that the ScreenManager loads, updates and draws; the game's screens override the
 * three methods. ScreenState tells whether another screen covers this one.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.SamplesFramework
{
    public abstract class GameScreen
    {
        public ScreenState ScreenState { get; protected set; }

        public ScreenManager ScreenManager { get; internal set; }

        public virtual void LoadContent()
        {
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            ScreenState = coveredByOtherScreen ? ScreenState.Hidden : ScreenState.Active;
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
