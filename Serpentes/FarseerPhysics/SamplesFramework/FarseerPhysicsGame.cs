/*
 * Sets up the XNA game window and screen system, then starts the single game screen. The
 * constructor fixes a 1280×720 full-screen back buffer, the pixel-to-physics scale and a fixed
 * time step, and registers the ScreenManager and a frame rate counter as components. Initialize
 * creates the shared SpriteBatch and hands it, with the content manager and graphics device, to
 * the SimpleDemo8 screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.SamplesFramework;



namespace FarseerPhysics.SamplesFramework
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class FarseerPhysicsGame : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        public ScreenManager ScreenManager { get; set; }

        SimpleDemo8 simple8;

        public FarseerPhysicsGame()
        {
            Window.Title = "Serpentes";
            _graphics = new GraphicsDeviceManager(this);
            //On paramètre notre jeu afin d'activer le multisampling, qui sert à gérer l'aliasing
            _graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples, more than drivers such as Mesa's offer: 4 is asked instead.
            _graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;
            // Sets 24 display units per simulation unit; Tete.Draw multiplies by 64 × 0.375 = 24
            // to match this.
            ConvertUnits.SetDisplayUnitToSimUnitRatio(24f);
            IsFixedTimeStep = true;
            _graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";
            ScreenManager = new ScreenManager(this);
            Components.Add(ScreenManager);
            // Add the frame rate counter
            FrameRateCounter frameRateCounter = new FrameRateCounter(ScreenManager);
            // A draw order of 101 draws the counter after components with a lower order.
            frameRateCounter.DrawOrder = 101;
            Components.Add(frameRateCounter);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize runs first, so the ScreenManager component is initialized before the
            // screen is added to it.
            base.Initialize();
            _spriteBatch = new SpriteBatch(_graphics.GraphicsDevice);
            // The screen is created only here, so simple8 stays null until Initialize has run.
            simple8 = new SimpleDemo8(Content, GraphicsDevice, _spriteBatch, this);
            ScreenManager.AddScreen(simple8);
        }
    }
}
