/*
 * Runs the playable screen. A two-headed snake in a Farseer physics world is steered with two
 * thumbsticks, and sound is driven through a Wwise engine. The constructor loads only the spinner
 * texture. LoadContent starts a background thread, StartFirstLevel, which builds the world, the
 * sound engine, the snake and the level list, then raises IsTutoReady as its last step. Until that
 * flag is set, Update returns at once and Draw shows the spinner. After that, Update has three
 * phases: it waits for a button to dismiss the explanatory image, then waits for the level to
 * report ready, then turns stick and trigger input into forces, friction, pivot joints and audio
 * parameters before stepping the world. Start or P toggles a pause that freezes everything except
 * the toggle itself.
 */
using System;
using System.Text;
using FarseerPhysics.Factories;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Collision;
using WwiseSharp;

namespace FarseerPhysics.SamplesFramework
{
    /// <summary>
    /// Screen state lives in fields shared between the loading thread and Update/Draw. Most
    /// references, such as spt, level, e and _interfaceManager, stay null until StartFirstLevel
    /// assigns them.
    /// </summary>
    internal class SimpleDemo8 : PhysicsGameScreen, IDemoScreen
    {
      
        //========================================
        private bool IsTutoReady = false;
        private Plateforme p;
        /// <summary>
        /// The snake, created in StartFirstLevel. Update reads its heads (GetTeteG for the left
        /// stick, GetTeteD for the right stick), its segments and its contact counters.
        /// </summary>
        private Serpent spt;
        /// <summary>
        /// Wwise game object registered with id 2. It carries the music, ambience, zone switch and
        /// spring sound events.
        /// </summary>
        private WwiseSharpGameObject GOenv;
        /// <summary>
        /// Sound engine. StartFirstLevel tears down any previous instance before creating a new
        /// one, and Update only ticks it once the explanatory image has been passed.
        /// </summary>
        private WwiseSharpEngine e;
        /// <summary>
        /// Left stick length this frame. Compared with lastStickLengthL to get diffStickLengthL,
        /// which gates the Gnii sound.
        /// </summary>
        private float currentStickLengthL = 0;
        /// <summary>
        /// Left stick length from the previous frame.
        /// </summary>
        private float lastStickLengthL = 0;
        /// <summary>
        /// Absolute change in left stick length between two frames.
        /// </summary>
        private float diffStickLengthL = 0;
        /// <summary>
        /// Right stick length this frame, handled like the left one.
        /// </summary>
        private float currentStickLengthR = 0;
        /// <summary>
        /// Right stick length from the previous frame.
        /// </summary>
        private float lastStickLengthR = 0;
        /// <summary>
        /// Absolute change in right stick length between two frames.
        /// </summary>
        private float diffStickLengthR = 0;
        /// <summary>
        /// Raw per-frame ground intensity, capped at 100, computed from collisions, stick
        /// deflection and head speed.
        /// </summary>
        private float rtpcIntensity = 0;
        /// <summary>
        /// Smoothed intensity that is actually sent to Wwise. It rises to a new peak at once but
        /// falls by only 4 per frame.
        /// </summary>
        private float rtpcIntensitySmooth = 0;
        /// <summary>
        /// Segment contact count this frame. The difference from collisionsSegPrevious feeds the
        /// intensity formula.
        /// </summary>
        private float collisionsSeg = 0;
        /// <summary>
        /// Segment contact count from the previous frame.
        /// </summary>
        private float collisionsSegPrevious = 0;
        /// <summary>
        /// Latch so that Play_Woaw is posted once per swing rather than every frame while the swing
        /// condition holds.
        /// </summary>
        private bool alreadySaidWoaw = false;
        private InterfaceManager _interfaceManager;
        /// <summary>
        /// Toggled by Start or P. While true, Update skips input, physics, camera, level and sound
        /// updates.
        /// </summary>
        private bool pause = false;
        //========================================

        private float forcegene = 50f;
        /// <summary>
        /// Friction given to the half of the body whose stick is being moved. frictionmaxi is the
        /// grip value used when that stick is at rest.
        /// </summary>
        private float frictionmini = 1f;
        /// <summary>
        /// Grip friction, also set on the middle segments in several movement cases.
        /// </summary>
        private float frictionmaxi = 7f;
        /// <summary>
        /// Edge detector for dismissing the explanatory image. Cleared when a button is pressed and
        /// set again only when all listed buttons are up, so a held button counts once.
        /// </summary>
        private bool canPush = true;
        /// <summary>
        /// Edge detector for the pause toggle, working the same way as canPush.
        /// </summary>
        private bool canPushPause = true;

        private FarseerPhysicsGame _parent;
        private World nextWorld;
        /// <summary>
        /// Asset loader shared with InterfaceManager and Level. Caches requested through
        /// GetPrioritaryCache are filled by LoadAll.
        /// </summary>
        private Loader loader;

        //Pivot Relaches Loin/Pres
        private Vector2 centrecercle = new Vector2(0, 0);
        private Vector2 centresprite = new Vector2(-1, 0);

        //Gamepad (Manettes)
        GamePadState gamepadState = GamePad.GetState(PlayerIndex.One);
        /// <summary>
        /// Field initializers read both pads at construction. StartFirstLevel and Update refresh
        /// them before use.
        /// </summary>
        GamePadState gamepadState2 = GamePad.GetState(PlayerIndex.Two);
        /// <summary>
        /// Pad that drives the right head: the second pad when it is connected, otherwise the first
        /// pad, so one player can hold both sticks.
        /// </summary>
        GamePadState gamepadteteD;
        /// <summary>
        /// Left stick with Y negated in Update, so that pushing up gives a negative Y, the same
        /// direction as gravity's opposite in this world.
        /// </summary>
        private Vector2 StickGauche;
        /// <summary>
        /// Right stick with Y negated in the same way.
        /// </summary>
        private Vector2 StickDroit;

        //Marge des Gamepad : Corrigé pour roulette
        float margepad = 0.1f;

        //Force des Pivot
        float fpivotloin = 300f;
        /// <summary>
        /// Multiplier on the mouth-to-pivot offset when pulling a head toward a pivot it is not yet
        /// close enough to latch.
        /// </summary>
        float fpivotpres = 500f;

        private ContentManager _contentManager;
        private GraphicsDevice _graphicsDevice;
        private SpriteBatch _spriteBatch;
        /// <summary>
        /// Level set built in StartFirstLevel. Its IsReady flag gates both control and level
        /// drawing.
        /// </summary>
        private Level level;
        int levelAct = 1;
        /// <summary>
        /// Spinner texture drawn while the level thread runs.
        /// </summary>
        private TextureCache loading;


        /// <summary>
        /// Runs on the caller's thread and loads nothing but the spinner, so that Draw has a
        /// texture before the heavy loading starts.
        /// </summary>
        public SimpleDemo8(ContentManager contentManager,
            GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, FarseerPhysicsGame parent) : base(graphicsDevice)
        {
            _contentManager = contentManager;
            _graphicsDevice = graphicsDevice;
            _spriteBatch = spriteBatch;

            loader = new Loader(contentManager, Vector2.Zero);
            
            // Queued as prioritary and loaded by the LoadAll on the next line, so loading.Texture
            // is usable as soon as the constructor returns.
            loading = loader.GetPrioritaryCache("Common\\chargement");

            loader.LoadAll();
            this._parent = parent;
        }
        public override  void LoadContent()
        {
            // On charge le level 1 dans un thread à part.
            base.LoadContent();
            // The thread is never joined. Completion is signalled only through IsTutoReady, which
            // Update and Draw poll every frame.
            new Thread(StartFirstLevel).Start();
        }

        /// <summary>
        /// Order matters: the world is cleared before the snake is created, the sound engine is
        /// ready before the snake and environment objects register with it, and IsTutoReady is set
        /// last so that the other methods never see a half-built screen.
        /// </summary>
        public void StartFirstLevel()
        {
            // Gives up the current time slice before the heavy loading begins.
            Thread.Yield();
            // Positive Y points down in this world, matching the negated stick Y used in Update.
            World.Gravity = new Vector2(0f, 20f);
            gamepadState = GamePad.GetState(PlayerIndex.One);
            gamepadState2 = GamePad.GetState(PlayerIndex.Two);
           
            
            // Queues the hotel animation as prioritary so the LoadAll below loads it together with
            // whatever InterfaceManager requests.
            loader.GetPrioritaryCache("Animation\\mecanisme_hotel\\animation_hotel_jaune");
            _interfaceManager = new InterfaceManager(loader, _spriteBatch);
            loader.LoadAll();
            

            // Removes every body and joint so the new snake and level start in an empty world.
            World.Clear();


            // On a repeat call, the old engine is unregistered, terminated and disposed in that
            // order before it is replaced.
            if (this.e != null)
            {
                e.UnregisterAllGameObject();
                e.Term();
                e.Dispose();

            }

            this.e = new WwiseSharpEngine();
            e.Init();

            e.SetBasePath("Wwise\\");
            // Init.bnk is loaded before the game bank, as Wwise requires.
            e.LoadBank("Init.bnk");
            e.LoadBank("Serpentes_SoundBank.bnk");


            // The snake is given the sound engine so that it can register its own game object,
            // which is reached later through GetGOspt.
            spt = new Serpent(World, _contentManager, e, Camera);

            GOenv = e.RegisterGameObject(2, "Environnement");


            // Music and ambience start with both volume parameters set to 0 just below, and the
            // Zone switch starts at TitleScreen.
            GOenv.PostEvent("Music");
            GOenv.PostEvent("Ambience");
            spt.GetGOspt().PostEvent("Play_SqueakRockLight");
            

            GOenv.SetRTPCValue("Ambience_Volume", 0);
            GOenv.SetRTPCValue("Music_Volume", 0);
            GOenv.SetSwitch("Zone", "TitleScreen");


            // Integer division picks the middle segment. For example, 11 segments gives index 5.
            Camera.TrackingBody = spt.Getseg(spt.Getnbsegments() / 2);


            // Four level names are passed in this order. LoadInBackground returns without waiting,
            // and the level reports completion through IsReady.
            level = new Level(new string[] { "level1", "level2", "level3","level4" }, World, loader, _spriteBatch, spt, GOenv, _interfaceManager, Camera, this.e, this);
            level.LoadInBackground();

            IsTutoReady = true;
        }

        /// <summary>
        /// Title shown for this screen by the samples framework.
        /// </summary>
        public string GetTitle()
        {
            return "Restitution";
        }

        /// <summary>
        /// Fixed help text returned for the IDemoScreen list, built line by line with blank
        /// separators.
        /// </summary>
        public string GetDetails()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("This demo shows several bodys with varying restitution.");
            sb.AppendLine(string.Empty);
            sb.AppendLine("GamePad:");
            sb.AppendLine("  - Move cursor: left thumbstick");
            sb.AppendLine("  - Grab object (beneath cursor): A button");
            sb.AppendLine("  - Drag grabbed object: left thumbstick");
            sb.AppendLine("  - Exit to menu: Back button");
            sb.AppendLine(string.Empty);
            sb.AppendLine("Keyboard:");
            sb.AppendLine("  - Exit to menu: Escape");
            sb.AppendLine(string.Empty);
            sb.AppendLine("Mouse / Touchscreen");
            sb.AppendLine("  - Grab object (beneath cursor): Left click");
            sb.AppendLine("  - Drag grabbed object: move mouse / finger");

            return sb.ToString();
        }


        /// <summary>
        /// Order inside the active branch: read pads, set friction, compute jump and move forces,
        /// apply them, handle triggers (impulse, spring sound, pivot attach or detach), set
        /// friction by stick deflection, compute audio, update the snake, then step the world.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing is built yet, so every later line would hit null fields.
            if (!IsTutoReady)
            { 
                return;
            }


            // Escape stops level loading and terminates the sound engine before the process exits.
            KeyboardState kbState = Keyboard.GetState();
            if (kbState.IsKeyDown(Keys.Escape))
            {
                level.StopLoad();
                this.e.UnregisterAllGameObject();
                this.e.Term();
                Environment.Exit(0);
            }

            // The pause toggle at the end of Update runs outside this block, so the game can be
            // unpaused while frozen.
            if (!this.pause)
            {

                // All three conditions must hold for the player to move the snake. Otherwise the
                // else branch only handles dismissing the explanatory image.
                if (this._interfaceManager.HasPassedTheExplicativeImage() && level.IsReady && spt.CanMove())
                {
                    // A circular dead zone zeroes small deflections, so a stick at rest reads
                    // exactly 0. The Y == 0 tests further down rely on this.
                    gamepadState = GamePad.GetState(PlayerIndex.One, GamePadDeadZone.Circular);
                    gamepadState2 = GamePad.GetState(PlayerIndex.Two, GamePadDeadZone.Circular);
                    if (gamepadState2.IsConnected)
                    {
                        gamepadteteD = gamepadState2;
                    }
                    else
                    {
                        gamepadteteD = gamepadState;
                    }

                    // The left head always takes pad one's left stick, and the right head takes
                    // the right stick of gamepadteteD.
                    StickGauche = gamepadState.ThumbSticks.Left;
                    StickDroit = gamepadteteD.ThumbSticks.Right;

                    StickGauche = new Vector2(StickGauche.X, -StickGauche.Y); //Pour remettre les X et Y dans l'ordre	
                    StickDroit = new Vector2(StickDroit.X, -StickDroit.Y); //Pour remettre les X et Y dans l'ordre

                    Vector2 forceGauche = StickGauche;
                    Vector2 forceDroit = StickDroit;

                    //Echauffement du serpent : frictions + saut + capacité de mouvement ; Réchauffe le serpent quand il balance sur les deux têtes 
                    if (StickGauche.X > 0 && StickDroit.X > 0 || StickGauche.X < 0 && StickDroit.X < 0)
                    {
                        for (int i = spt.GetTier1(); i <= spt.GetTier2(); i++)
                        {
                            spt.Getseg(i).Friction = frictionmaxi;

                        }
                    }
                    // Ground-only check for heads pulling toward each other. In normal orientation
                    // this covers: left stick pushing right with the right stick idle; right stick
                    // pushing left with the left stick idle; or both at once, with neither pushed
                    // upward by more than margepad. When not normal, the same cases are mirrored.
                    // If none match, the else branch grips the middle segments.
                    if (spt.Getnormal() && !spt.Enlair && ((StickGauche.X > 0 && (StickGauche.Y >= -margepad) && !(StickDroit.Y < 0) && !(StickDroit.X < 0) && !(StickDroit.X > 0))
                        || (StickDroit.X < 0 && StickDroit.Y >= -margepad && !(StickGauche.Y < 0) && !(StickGauche.X > 0) && !(StickGauche.X < 0))
                        || (StickGauche.X > 0 && StickDroit.X < 0 && !(StickGauche.Y < -margepad) && !(StickDroit.Y < -margepad)))
                        || !spt.Getnormal() && !spt.Enlair && ((StickDroit.X > 0 && !(StickGauche.Y < 0) && !(StickGauche.X < 0) && StickDroit.Y >= -margepad && !(StickGauche.X > 0))
                        || (StickGauche.X < 0 && StickGauche.Y >= -margepad && !(StickDroit.X < 0) && !(StickDroit.Y < 0) && !(StickDroit.X > 0))
                        || (StickGauche.X < 0 && StickDroit.X > 0 && !(StickGauche.Y < -margepad) && !(StickDroit.Y < -margepad))))
                    {
                        // Both head rotations are wrapped into 0 to 2π: C# % keeps the sign, so,
                        // for example, -π/4 becomes 7π/4 after 2π is added.
                        double rT = spt.GetTeteD().Rotation;
                        double r = spt.GetTeteG().Rotation;
                        rT = rT % (2 * (float)Math.PI);
                        if (rT < 0)
                        { rT = (2 * (float)Math.PI) + rT; }
                        r = r % (2 * (float)Math.PI);
                        if (r < 0)
                        { r = (2 * (float)Math.PI) + r; }
                        // The belly is raised only when the heads face opposite halves. For
                        // example, rT = 0.2 (right half) and r = 3.0 (within π/2 to 3π/2)
                        // satisfies the first clause.
                        if ((rT > 3 * (float)Math.PI / 2 || rT < (float)Math.PI / 2) && !(r > 3 * (float)Math.PI / 2) && !(r < (float)Math.PI / 2)
                          || (rT > (float)Math.PI / 2 && rT < 3 * (float)Math.PI / 2 && (!(r > (float)Math.PI / 2) || !(r < 3 * (float)Math.PI / 2))))
                        { spt.ElevationVentre(); }



                    }
                    else
                    {
                        for (int i = spt.GetTier1(); i <= spt.GetTier2() ; i++)
                        {
                            spt.Getseg(i).Friction = frictionmaxi;

                        }
                    }
                    //Méga saut : si deux have dans la même direction (+ forces directionelles)
                    forceGauche = StickGauche;
                    forceDroit = StickDroit;

                    // The big jump can start only from the ground.
                    if (!spt.Enlair)
                    {
                        if (spt.Getnormal())
                        {
                            double ra = (spt.GetTeteD().Rotation % (2 * (float)Math.PI));
                            double ra2 = (spt.GetTeteG().Rotation % (2 * (float)Math.PI));
                            if (ra < 0)
                            { ra = (2 * (float)Math.PI) + ra; }
                            if (ra2 < 0)
                            { ra2 = (2 * (float)Math.PI) + ra2; }
                            // Both heads are angled into the right half (0 to π/2 or from 3π/2).
                            // The next test also asks for an arched body: the Tier2 and centre
                            // segments above their heads (smaller Y) and the heads at least 3
                            // units apart.
                            if (ra <= (float)Math.PI / 2 && ra >= 0 || ra >= 3 * (float)Math.PI / 2)
                            {
                                if (ra2 <= (float)Math.PI / 2 && ra2 >= 0 || ra2 >= 3 * (float)Math.PI / 2)
                                {
                                    if (spt.Getseg(spt.GetTier2()).Position.Y < spt.GetTeteD().Position.Y && spt.Getseg(spt.Geticentre()).Position.Y < spt.GetTeteG().Position.Y
                                        && Vector2.Distance(spt.GetTeteD().Position, spt.GetTeteG().Position) >= 3)
                                    {
                                        // Pushing right doubles the right force, tilts the right
                                        // head by π/20 (9 degrees), pulls the left head left with
                                        // X -1, and lifts the Tier2 segment with (0, -100).
                                        if (StickDroit.X > 0)
                                        {
                                            forceDroit *= 2;
                                            spt.GetTeteD().Rotation -= (float)Math.PI / 20;
                                            forceGauche.X = -1;
                                            spt.Getseg(spt.GetTier2()).ApplyForce(new Vector2(0, -100));
                                        }
                                        if (StickGauche.X < 0)
                                        {
                                            forceDroit.X = 1;
                                            forceGauche *= 2;
                                        }
                                    }
                                }
                            }
                            // Mirror case with both heads angled into the left half. Here the left
                            // head leads and the Tier1 segment is lifted.
                            if (ra >= (float)Math.PI / 2 && ra <= 3 * (float)Math.PI / 2 && ra2 >= (float)Math.PI / 2 && ra2 <= 3 * (float)Math.PI / 2 && spt.Getseg(spt.GetTier2()).Position.Y < spt.GetTeteD().Position.Y
                                && spt.Getseg(spt.Geticentre()).Position.Y < spt.GetTeteG().Position.Y && Vector2.Distance(spt.GetTeteD().Position, spt.GetTeteG().Position) >= 3)
                            {
                                if (StickGauche.X < 0)
                                {
                                    forceGauche *= 2;
                                    spt.GetTeteG().Rotation += (float)Math.PI / 20;
                                    forceDroit.X = 1;
                                    spt.Getseg(spt.GetTier1()).ApplyForce(new Vector2(0, -100));
                                }
                                if (StickDroit.X > 0)
                                {
                                    forceGauche.X = -1;
                                    forceDroit *= 2;
                                }
                            }
                        }
                        else
                        {
                            // When not normal, the same angle and arch tests are used, but the
                            // head that leads for each angle half is swapped.
                            double ra = (spt.GetTeteD().Rotation % (2 * (float)Math.PI));
                            double ra2 = (spt.GetTeteG().Rotation % (2 * (float)Math.PI));
                            if (ra < 0)
                            { ra = (2 * (float)Math.PI) + ra; }
                            if (ra2 < 0)
                            { ra2 = (2 * (float)Math.PI) + ra2; }
                            if (ra <= (float)Math.PI / 2 && ra >= 0 || ra >= 3 * (float)Math.PI / 2)
                            {
                                if (ra2 <= (float)Math.PI / 2 && ra2 >= 0 || ra2 >= 3 * (float)Math.PI / 2)
                                {
                                    if (spt.Getseg(spt.GetTier2()).Position.Y < spt.GetTeteD().Position.Y && spt.Getseg(spt.Geticentre()).Position.Y < spt.GetTeteG().Position.Y
                                        && Vector2.Distance(spt.GetTeteD().Position, spt.GetTeteG().Position) >= 3)
                                    {
                                        if (StickGauche.X > 0)
                                        {
                                            forceGauche *= 2;
                                            spt.GetTeteG().Rotation -= (float)Math.PI / 20;
                                            forceDroit.X = 1;
                                            spt.Getseg(spt.GetTier1()).ApplyForce(new Vector2(0, -100));
                                        }
                                        if (StickDroit.X < 0)
                                        {
                                            forceGauche.X = -1;
                                            forceDroit *= 2;
                                        }
                                    }
                                }
                            }
                            if (ra >= (float)Math.PI / 2 && ra <= 3 * (float)Math.PI / 2 && ra2 >= (float)Math.PI / 2 && ra2 <= 3 * (float)Math.PI / 2 && spt.Getseg(spt.GetTier2()).Position.Y < spt.GetTeteD().Position.Y
                                && spt.Getseg(spt.Geticentre()).Position.Y < spt.GetTeteG().Position.Y && Vector2.Distance(spt.GetTeteD().Position, spt.GetTeteG().Position) >= 3)
                            {
                                if (StickDroit.X < 0)
                                {
                                    forceDroit *= 2;
                                    spt.GetTeteD().Rotation += (float)Math.PI / 20;
                                    forceGauche.X = -1;
                                    spt.Getseg(spt.GetTier2()).ApplyForce(new Vector2(0, -100));
                                }
                                if (StickGauche.X > 0)
                                {
                                    forceDroit.X = 1;
                                    forceGauche *= 2;
                                }
                            }
                        }
                    }
                    // Scales the opposite stick by 1.2 when a head is attached. This reaches
                    // ImpulsionG/ImpulsionD, the friction dead-zone tests and the audio, not
                    // forceGauche or forceDroit.
                    if (spt.GetTeteD().GetAttache()) { StickGauche *= 1.2f; }
                    if (spt.GetTeteG().GetAttache()) { StickDroit *= 1.2f; }
                    // Only an exact zero (a stick inside the dead zone) boosts the other head's
                    // vertical force by 1.25.
                    if (StickGauche.Y == 0)
                    {
                        forceDroit.Y = forceDroit.Y * 1.25f;
                    }
                    if (StickDroit.Y == 0)
                    {
                        forceGauche.Y = forceGauche.Y * 1.25f;
                    }


                    //Forces pivots si la tête opposée est attachée (comme s'il la tire)
                    if (spt.GetTeteG().GetAttache() && spt.GetTeteG().GetCol() is PivotObjet && !spt.GetTeteD().GetAttache())
                    {
                        if (((PivotObjet)spt.GetTeteG().GetCol()).GetSide() == 0 && spt.GetTeteD().Position.X < spt.GetTeteG().GetCol().Position.X)
                        {
                            // The pivot body's UserData is unboxed as float, so it must hold a
                            // boxed float or the cast throws. For example, UserData 10 and stick X
                            // 1 give X 1 × 10 × 0.12 × 50 = 60.
                            spt.GetTeteG().ApplyForce(new Vector2(forceGauche.X * (float)spt.GetTeteG().GetCol().UserData * 0.12f, forceGauche.Y * 1f) * forcegene);
                        }
                        if (((PivotObjet)spt.GetTeteG().GetCol()).GetSide() == 1 && spt.GetTeteD().Position.X > spt.GetTeteG().GetCol().Position.X)
                        {
                            spt.GetTeteG().ApplyForce(new Vector2(forceGauche.X * (float)spt.GetTeteG().GetCol().UserData * 0.12f, forceGauche.Y * 1f) * forcegene);
                        }
                    }
                    else
                    {
                        // Plain steering: a stick at (1, 0) gives a force of (50, 0).
                        spt.GetTeteG().ApplyForce(new Vector2(forceGauche.X * 1f, forceGauche.Y * 1f) * forcegene);
                    }

                    if (spt.GetTeteD().GetAttache() && spt.GetTeteD().GetCol() is PivotObjet && !spt.GetTeteG().GetAttache())
                    {
                        if (((PivotObjet)spt.GetTeteD().GetCol()).GetSide() == 0 && spt.GetTeteG().Position.X < spt.GetTeteD().GetCol().Position.X)
                        {
                            spt.GetTeteD().ApplyForce(new Vector2(forceDroit.X * (float)spt.GetTeteD().GetCol().UserData * 0.12f, forceDroit.Y * 1f) * forcegene);
                        }
                        if (((PivotObjet)spt.GetTeteD().GetCol()).GetSide() == 1 && spt.GetTeteG().Position.X > spt.GetTeteD().GetCol().Position.X)
                        {
                            spt.GetTeteD().ApplyForce(new Vector2(forceDroit.X * (float)spt.GetTeteD().GetCol().UserData * 0.12f, forceDroit.Y * 1f) * forcegene);
                        }
                    }
                    else
                    {
                        spt.GetTeteD().ApplyForce(new Vector2(forceDroit.X * 1f, forceDroit.Y * 1f) * forcegene);
                    }

                    //Impulsion des têtes
                    if (!spt.GetTeteD().GetAttachable())
                    {
                        if (gamepadteteD.IsButtonDown(Buttons.RightTrigger))
                        {
                            if (spt.GetTeteD().GetOuverte())
                            {
                                spt.GetTeteD().SetOuverte(false);
                            }
                            spt.ImpulsionD(StickDroit);
                        }
                        else
                        {
                            if (!spt.GetTeteD().GetOuverte())
                            {
                                spt.GetTeteD().SetOuverte(true);
                            }
                        }
                    }
                    if (!spt.GetTeteG().GetAttachable())
                    {
                        if (gamepadState.IsButtonDown(Buttons.LeftTrigger))
                        {
                            if (spt.GetTeteG().GetOuverte())
                            {
                                spt.GetTeteG().SetOuverte(false);
                            }
                            spt.ImpulsionG(StickGauche);
                        }
                        else
                        {
                            if (!spt.GetTeteG().GetOuverte())
                            {
                                spt.GetTeteG().SetOuverte(true);
                            }
                        }
                    }

                    // The spring sound is considered whenever at least one trigger is up, and it
                    // plays only while GetElastiqueLaunched reports true.
                    if (!(gamepadteteD.IsButtonDown(Buttons.RightTrigger)) || !(gamepadState.IsButtonDown(Buttons.LeftTrigger)))
                    {
                        if (spt.GetElastiqueLaunched())
                        {
                            GOenv.PostEvent("Play_Spring");
                        }
                    }

                    //Pivot (on active le pivot quand la gâchette est enfoncée et que le pivot est dans la portée de la tête)
                    if (gamepadteteD.IsButtonDown(Buttons.RightTrigger) && spt.GetTeteD().GetAttachable() && Vector2.Distance(spt.GetTeteD().Position,
                        spt.GetTeteD().GetCol().Position) <= 2 && (!spt.GetTeteG().GetAttache() || !(spt.GetTeteG().GetCol() is PivotObjet)))
                    {
                        // Skips when this head is already attached, or when the other head is
                        // attached to the same body.
                        if (!(spt.GetTeteD().GetAttache() || spt.GetTeteG().GetAttache() && spt.GetTeteD().GetCol() == spt.GetTeteG().GetCol()))
                        {
                            Vector2 b1 = spt.GetTeteD().GetBouche().Position;
                            Vector2 be = spt.GetTeteD().GetCol().Position;
                            float dist;
                            Vector2.Distance(ref b1, ref be, out dist);
                            // Within GetDist of the mouth, the head closes, AttachePivot runs, and
                            // a revolute joint links the head's GetStruct body to the pivot body.
                            // Otherwise the mouth opens and the head is pulled in.
                            if (dist < spt.GetTeteD().GetCol().GetDist())
                            {
                                //On ferme la tête quand ça colle
                                if (spt.GetTeteD().GetOuverte())
                                {
                                    spt.GetTeteD().SetOuverte(false);
                                }
                                spt.GetTeteD().AttachePivot();
                                JointFactory.CreateRevoluteJoint(World, spt.GetTeteD().GetStruct(), spt.GetTeteD().GetCol(), new Vector2(0f, 0f));
                                spt.GetTeteD().SetAttache(true);
                            }
                            else
                            {
                                //On ouvre la bouche quand on est pas directement colé
                                if (!spt.GetTeteD().GetOuverte())
                                {
                                    spt.GetTeteD().SetOuverte(true);
                                }

                                //On snap le serpent si on est à bonne distance du pivot sans être collé.
                                if (dist * 4 < spt.GetTeteD().GetCol().GetDist())
                                {
                                    spt.GetTeteD().Position = spt.GetTeteD().Position + new Vector2((be - b1).X, (be - b1).Y);
                                }
                                else
                                {
                                    //On refait un tick de force pour aider le serpent a se coller au point
                                    spt.GetTeteD().ApplyForce(new Vector2((be - b1).X, (be - b1).Y) * fpivotpres);
                                }
                            }
                        }
                    }

                    else
                    {
                        //On détache à la relâche de la gâchette
                        if (spt.GetTeteD().GetAttache())
                        {
                            // Detach runs whenever the attach condition above fails while
                            // attached, which includes releasing the trigger.
                            if (!spt.GetTeteD().GetOuverte())
                            {
                                spt.GetTeteD().SetOuverte(true);
                            }
                            spt.DetacheTete("iteteD");
                            //Condition de détachement (ALED)
                            for (JointEdge ed = spt.GetTeteD().GetStruct().JointList; ed != null; ed = ed.Next)
                            {
                                if (ed.Joint.BodyA == spt.GetTeteD().GetCol())
                                {
                                    World.RemoveJoint(ed.Joint);
                                    spt.GetTeteD().SetAttache(false);
                                }
                                if (ed.Joint.BodyB == spt.GetTeteD().GetCol())
                                {
                                    World.RemoveJoint(ed.Joint);
                                    spt.GetTeteD().SetAttache(false);
                                }
                            }
                        }
                    }
                    //Méthode pour la tête gauche
                    if (gamepadState.IsButtonDown(Buttons.LeftTrigger) && spt.GetTeteG().GetAttachable() && Vector2.Distance(spt.GetTeteG().Position,
                        spt.GetTeteG().GetCol().Position) <= 2 && (!spt.GetTeteD().GetAttache() || !(spt.GetTeteD().GetCol() is PivotObjet)))
                    {
                        if (!(spt.GetTeteG().GetAttache() || spt.GetTeteD().GetAttache() && spt.GetTeteD().GetCol() == spt.GetTeteG().GetCol()))
                        {
                            Vector2 b1 = spt.GetTeteG().GetBouche().Position;
                            Vector2 be = spt.GetTeteG().GetCol().Position;
                            float dist;
                            Vector2.Distance(ref b1, ref be, out dist);
                            if (dist < spt.GetTeteG().GetCol().GetDist())
                            {
                                if (spt.GetTeteG().GetOuverte())
                                {
                                    spt.GetTeteG().SetOuverte(false);
                                }
                                spt.GetTeteG().AttachePivot();
                                JointFactory.CreateRevoluteJoint(World, spt.GetTeteG().GetStruct(), spt.GetTeteG().GetCol(), new Vector2(0f, 0f));
                                spt.GetTeteG().SetAttache(true);
                            }
                            else
                            {
                                if (!spt.GetTeteG().GetOuverte())
                                {
                                    spt.GetTeteG().SetOuverte(true);
                                }

                                //On snap le serpent si on est à bonne distance du pivot sans être collé.
                                if (dist * 4 < spt.GetTeteG().GetCol().GetDist())
                                {
                                    spt.GetTeteG().Position = spt.GetTeteG().Position + new Vector2((be - b1).X, (be - b1).Y);
                                }
                                else
                                {
                                    // Pull toward the pivot: a mouth-to-pivot offset of (0.4, 0)
                                    // gives 0.4 × 500, a force of (200, 0).
                                    spt.GetTeteG().ApplyForce(new Vector2((be - b1).X, (be - b1).Y) * fpivotpres);
                                }
                            }
                        }
                    }

                    else
                    {
                        //On détache à la relâche de la gâchette
                        if (spt.GetTeteG().GetAttache())
                        {
                            if (!spt.GetTeteG().GetOuverte())
                            {
                                spt.GetTeteG().SetOuverte(true);
                            }
                            // Detaches the left head, then removes joints using a different test
                            // from the right head: any joint whose body is of type Pivot, not only
                            // the GetCol body.
                            spt.DetacheTete("iteteG");
                            //Condition de détachement (ALED)
                            for (JointEdge ed = spt.GetTeteG().GetStruct().JointList; ed != null; ed = ed.Next)
                            {
                                if (ed.Joint.BodyA is Pivot)
                                {
                                    World.RemoveJoint(ed.Joint);
                                    spt.GetTeteG().SetAttache(false);
                                }
                                if (ed.Joint.BodyB is Pivot)
                                {
                                    World.RemoveJoint(ed.Joint);
                                    spt.GetTeteG().SetAttache(false);
                                }
                            }
                        }
                    }

                    //Friction liée aux inputs joysticks
                    if (StickGauche.X > -1 * margepad && StickGauche.Y > -1 * margepad && StickGauche.X < margepad && StickGauche.Y < margepad)
                    {
                        for (int i = 0; i <= spt.Geticentre(); i++)
                        {
                            spt.Getseg(i).Friction = frictionmaxi;
                            spt.GetTeteG().Friction = frictionmaxi;
                        }
                    }
                    else
                    {
                        for (int i = 0; i <= spt.Geticentre(); i++)
                        {
                            spt.Getseg(i).Friction = frictionmini;
                            spt.GetTeteG().Friction = frictionmini;
                        }
                    }
                    // Right half: from Geticentre up to Getnbsegments - 2, plus the right head.
                    // The centre segment is set by both loops, so the right stick's result wins
                    // for it.
                    if (StickDroit.X > -1 * margepad && StickDroit.Y > -1 * margepad && StickDroit.X < margepad && StickDroit.Y < margepad)
                    {
                        for (int i = spt.Geticentre(); i < spt.Getnbsegments() - 1; i++)
                        {
                            spt.Getseg(i).Friction = frictionmaxi;
                            spt.GetTeteD().Friction = frictionmaxi;
                        }
                    }
                    else
                    {
                        for (int i = spt.Geticentre(); i < spt.Getnbsegments() - 1; i++)
                        {
                            spt.Getseg(i).Friction = frictionmini;
                            spt.GetTeteD().Friction = frictionmini;
                        }
                    }
                    // When both sticks are moved, the rule above is overridden and every segment
                    // except the last, plus both heads, gets grip friction.
                    if (!((StickGauche.X > -1 * margepad) && (StickGauche.Y > -1 * margepad) && (StickGauche.X < margepad) && (StickGauche.Y < margepad)))
                    {
                        if (!((StickDroit.X > -1 * margepad) && (StickDroit.Y > -1 * margepad) && (StickDroit.X < margepad) && (StickDroit.Y < margepad)))
                        {
                            for (int i = 0; i < spt.Getnbsegments() - 1; i++)
                            {
                                spt.Getseg(i).Friction = frictionmaxi;
                            }
                            spt.GetTeteD().Friction = frictionmaxi;
                            spt.GetTeteG().Friction = frictionmaxi;
                        }
                    }
                    /* Audio */



                    lastStickLengthL = currentStickLengthL;
                    // Records the frame-to-frame change in stick length. A sudden flick shows up
                    // as a diff above 0.1.
                    currentStickLengthL = StickGauche.Length();
                    diffStickLengthL = Math.Abs(lastStickLengthL - currentStickLengthL);

                    lastStickLengthR = currentStickLengthR;
                    currentStickLengthR = StickDroit.Length();
                    diffStickLengthR = Math.Abs(lastStickLengthR - currentStickLengthR);

                    float stickLength = StickDroit.Length() + StickGauche.Length();
                    float headsVelocity = spt.GetTeteD().LinearVelocity.Length() + spt.GetTeteG().LinearVelocity.Length();
                    collisionsSegPrevious = collisionsSeg;
                    collisionsSeg = spt.GetNbcolSeg();
                    float collisionChange = collisionsSeg - collisionsSegPrevious;
                    // The 4 subtracted from GetNbcolAutres acts as an offset in the weighting
                    // factor below.
                    float otherContacts = spt.GetNbcolAutres() - 4;
                    // Worked example: collisionChange 1, stickLength 1, headsVelocity 5,
                    // GetNbcolAutres 6 gives min((10 + 20) × 5, 100) = 100, times (2 + 10) / 30 =
                    // 0.4, so 40. A drop in contacts makes collisionChange negative and can push
                    // the result below 0.
                    rtpcIntensity = Math.Min((collisionChange * 10 + stickLength * 20) * Math.Min(headsVelocity, 20), 100) * ((otherContacts + 10) / 30);
                    rtpcIntensity = Math.Min(rtpcIntensity, 100);

                    // Decay of 4 per frame. From 100 with a target of 0 it takes 25 frames, and a
                    // dip under the target is lifted back to it on the next frame.
                    if (rtpcIntensitySmooth > rtpcIntensity)
                    {
                        rtpcIntensitySmooth -= 4;
                    }
                    if (rtpcIntensitySmooth < rtpcIntensity)
                    {
                        rtpcIntensitySmooth = rtpcIntensity;
                    }

                    // The same smoothed value drives both the Ground_Intensity and Elevation
                    // parameters.
                    spt.GetGOspt().SetRTPCValue("Ground_Intensity", rtpcIntensitySmooth);
                    spt.GetGOspt().SetRTPCValue("Elevation", rtpcIntensitySmooth);



                    // Gnii starts on a flick (length changed by more than 0.1) past 0.6 while the
                    // head moves slower than 4. It stops once the stick drops to 0.6 or below, or
                    // the head reaches speed 4.
                    if (diffStickLengthL > 0.1 && StickGauche.Length() > 0.6 && spt.GetTeteG().LinearVelocity.Length() < 4)
                        spt.GetTeteG().PlayGnii();
                    if (diffStickLengthR > 0.1 && StickDroit.Length() > 0.6 && spt.GetTeteD().LinearVelocity.Length() < 4)
                        spt.GetTeteD().PlayGnii();
                    if (StickGauche.Length() <= 0.6 || spt.GetTeteG().LinearVelocity.Length() >= 4)
                        spt.GetTeteG().StopGnii();
                    if (StickDroit.Length() <= 0.6 || spt.GetTeteD().LinearVelocity.Length() >= 4)
                        spt.GetTeteD().StopGnii();


                    // Uuh plays when both heads and the centre touch something and that head's
                    // stick is pushed up past 0.6, meaning Y below -0.6 after negation.
                    if (spt.GetNbcolteteG() >= 1 && spt.GetNbcolteteD() >= 1 && spt.GetNbcolcentre() >= 1 && StickGauche.Y < -0.6f) spt.GetTeteG().PlayUuh();
                    if (spt.GetNbcolteteG() >= 1 && spt.GetNbcolteteD() >= 1 && spt.GetNbcolcentre() >= 1 && StickDroit.Y < -0.6f) spt.GetTeteD().PlayUuh();

                    
                    // Woaw: the right head is attached, the left head moves faster than 50, and
                    // the pivot is above the left head. The latch then blocks repeats.
                    if (spt.GetTeteD().GetAttache() && spt.GetTeteG().LinearVelocity.Length() > 50 && spt.GetTeteD().GetCol().Position.Y < spt.GetTeteG().Position.Y && !(alreadySaidWoaw))
                    {
                        spt.GetGOspt().PostEvent("Play_Woaw");
                        alreadySaidWoaw = true;
                    }
                    
                    // Aah plays when the other head and the centre are in contact, this head is
                    // free, and its stick is pushed down past 0.6.
                    if (spt.GetNbcolteteD() >= 1 && spt.GetNbcolcentre() >= 1 && spt.GetNbcolteteG() == 0 && StickGauche.Y > 0.6f) spt.GetTeteG().PlayAah();
                    if (spt.GetNbcolteteG() >= 1 && spt.GetNbcolcentre() >= 1 && spt.GetNbcolteteD() == 0 && StickDroit.Y > 0.6f) spt.GetTeteD().PlayAah();

                   
                    // Re-arms the Woaw latch when an attached swing slows to 50 or less, or when
                    // the pivot is below the swinging head.
                    if ((spt.GetTeteD().GetAttache() && (spt.GetTeteG().LinearVelocity.Length() <= 50 || spt.GetTeteD().GetCol().Position.Y > spt.GetTeteG().Position.Y)))
                    {
                        alreadySaidWoaw = false;
                    }

                    if ((spt.GetTeteG().GetAttache() && (spt.GetTeteD().LinearVelocity.Length() <= 50 || spt.GetTeteG().GetCol().Position.Y > spt.GetTeteD().Position.Y)))
                    {
                        alreadySaidWoaw = false;
                    }
                    

                    if (spt.GetTeteG().GetAttache() && spt.GetTeteD().LinearVelocity.Length() > 50 && spt.GetTeteG().GetCol().Position.Y < spt.GetTeteD().Position.Y && !(alreadySaidWoaw))
                    {
                        spt.GetGOspt().PostEvent("Play_Woaw");
                        alreadySaidWoaw = true;
                    }
                    
                    /* fin audio */




                    spt.Update(gameTime);

                    // The step is capped at 1/30 s. At 60 fps about 0.0167 s passes through, while
                    // a 0.1 s hitch steps only 0.0333 s. When another screen covers or has focus,
                    // the world steps with 0, so it does not advance.
                    if (!(coveredByOtherScreen || otherScreenHasFocus))
                    {
                        World.Step(Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, (1f / 30f)));
                    }
                    else
                    {
                        World.Step(0);
                    }
                } else
                {
                    // Any of A, B, X, Y, Start or Enter dismisses the image. Start also reaches
                    // the pause toggle below in the same frame.
                    if (canPush)
                    { 
                        if (GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.A) ||
                                 GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.B) ||
                                 GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.X) ||
                                 GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Y) ||
                                 GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Start) ||
                                 Keyboard.GetState().IsKeyDown(Keys.Enter))
                        {
                            _interfaceManager.PassedTheExplicativeImage();
                            canPush = false;
                        }
                    }
                    // Re-arms only when every listed button and Enter are up.
                    if (!canPush)
                    {
                        if (GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.A) &&
                                 GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.B) &&
                                 GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.X) &&
                                 GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.Y) &&
                                 GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.Start) &&
                                 Keyboard.GetState().IsKeyUp(Keys.Enter))
                        {
                            canPush = true;
                        }
                    }
                }
                // The sound engine is ticked only after the image is dismissed, even though music
                // events were posted during loading.
                if (this._interfaceManager.HasPassedTheExplicativeImage())
                {
                    this.e.Update();
                }
                // The level updates while unpaused even before it is ready or the image is
                // dismissed, following the snake's centre position.
                this.level.Update(gameTime, this.spt.GetCenterPosition());

                Camera.Update(gameTime);

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }

            // Start or P flips pause once per press. canPushPause stays cleared until both Start
            // and P are up.
            if (GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Start) || Keyboard.GetState().IsKeyDown(Keys.P))
            {
                if (canPushPause)
                {
                    this.pause = !this.pause;
                    canPushPause = false;
                }

            }
            if (GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.Start))
            {
                if (Keyboard.GetState().IsKeyUp(Keys.P) && !canPushPause)
                {
                    canPushPause = true;
                }
            }

        }

        /// <summary>
        /// Shows one of three views: the spinner while loading, the explanatory image once the
        /// level is ready, or the game itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The || short-circuits on !IsTutoReady, so _interfaceManager and level, which are
            // null until the thread finishes, are not touched. The spinner also shows after the
            // image is dismissed if the level is still loading.
            if (!IsTutoReady || (this._interfaceManager.HasPassedTheExplicativeImage() && !this.level.IsReady))
            {
                this._graphicsDevice.Clear(new Color(74, 19, 22));
                this._spriteBatch.Begin();

                // The spinner is centred on a 1280 by 720 frame and rotates at -2 radians per
                // second around the texture point (51.5, 50).
                this._spriteBatch.Draw(this.loading.Texture,
                    new Vector2(1280f / 2f, 720f / 2f),
                    null, Color.White, (float)(-gameTime.TotalGameTime.TotalSeconds * 2f),
                    new Vector2(51.5f, 50f), 1f, SpriteEffects.None, 0f);

                this._spriteBatch.End();
            
            }

            else if (this.IsTutoReady && this.level.IsReady && !this._interfaceManager.HasPassedTheExplicativeImage())
            {
                 // The level is ready but the player has not dismissed the image yet.
                 _interfaceManager.DrawExplicativeImage(gameTime);
            }
            else if (IsTutoReady && this.level.IsReady)
            {
                // Drawing order: background planes, the snake body, the front planes, then the
                // heads on top unless a level animation has started.
                this.level.DrawOtherPlan(this.spt.GetCenterPosition(), this.Camera);
                spt.Draw(gameTime, _spriteBatch, Camera);
                this.level.DrawFirstAndSecondPlan(gameTime, this.Camera);
                if (!this.level.AnimationStarted())
                    spt.DrawTete(_spriteBatch, Camera);
            }
            
            // Runs in every state, after whichever view was drawn.
            base.Draw(gameTime);

        }
    }
}
