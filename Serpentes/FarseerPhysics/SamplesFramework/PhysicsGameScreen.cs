/*
 * A screen that owns a physics World and a Camera2D, both made when its content loads. The
 * screen that derives from it steps the world and updates the camera itself.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics.SamplesFramework
{
    public class PhysicsGameScreen : GameScreen
    {
        private GraphicsDevice _graphicsDevice;

        public World World { get; private set; }

        public Camera2D Camera { get; private set; }

        public PhysicsGameScreen(GraphicsDevice graphicsDevice)
        {
            _graphicsDevice = graphicsDevice;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            World = new World(Vector2.Zero);
            Camera = new Camera2D(_graphicsDevice);
        }
    }
}
