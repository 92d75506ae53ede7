using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using WwiseSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Gleed;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common;

namespace FarseerPhysics
{
    class Level
    {

        /// <summary>
        /// Set by the credits_noms task on the game thread; Update ignores the credits until it is
        /// true.
        /// </summary>
        private bool creditsLoaded = false;
        /// <summary>
        /// Becomes true once the snake gets within 150 units of creditsPosition.X. From then on the
        /// camera stops tracking, unzooms and the credits scroll every frame.
        /// </summary>
        private bool creditsDone = false;
        /// <summary>
        /// Added to creditsPosition, then scaled by 0.375 (the same factor used for the camera
        /// bounds), to pin the camera when the credits start.
        /// </summary>
        private Vector2 positionToLockCameraRelativeToCredits = new Vector2(0f, -3000f);
        private float zoomForCameraCredits = 0.5f;
        /// <summary>
        /// Zoom lost per second. Going from zoom 1.0 down to zoomForCameraCredits (0.5) takes five
        /// seconds.
        /// </summary>
        private float unzoomForCameraCreditsPerSecond = 0.1f;
        /// <summary>
        /// Negative, so the credits' Y decreases by 100 every second of game time.
        /// </summary>
        private float creditsMovePerSecond = -100f;
        private Vector2 creditsPosition;
        private GameObject credits;
        /// <summary>
        /// Once the scrolling credits' Y drops below this value, a single fade starts. The fade
        /// ends in the exit branch if no start markers are left.
        /// </summary>
        private float creditsPositionToStartFadeOfDeath = -5000f;

        private int cptfondu = 1;

        /// <summary>
        /// The first camera marker read sets the minimum bound and the second sets the maximum.
        /// These flags are never reset between files, so every later marker is queued for fade
        /// transitions instead.
        /// </summary>
        private bool minCam = false;
        private bool maxCam = false;

        private Loader loader;

        /// <summary>
        /// True only after the first file is parsed (IsDataLoaded) and PreloadObjects has loaded
        /// textures near the spawn (IsPreloadReady).
        /// </summary>
        public bool IsReady { get { return IsDataLoaded && IsPreloadReady; } }
        public bool IsDataLoaded { get; private set; }
        public bool IsPreloadReady { get; private set; }
        /// <summary>
        /// Static and only ever set to true, by StopLoad. Every loading loop checks it between
        /// steps so the loader thread can return early.
        /// </summary>
        public static bool Exiting { get; private set; }

        //Gestion des marqueurs de repositionnement
        bool _serpentCanSpawn = true;

        private GameObjectManager _gameObjectManager;

        private SpriteBatch _spriteBatch;

        private MarqueurSonManager _marqueurSonManager;
        private MarqueurSpawnManager _marqueurSpawnManager;

        private PlateformeMobileManager _plateformeMobileManager;
        private PlateformeActivable _plateformeActivable;

        private AnimationTitre _animationTitre;

        private SliderManager _sliderManager;

        /// <summary>
        /// Holds the Boule bodies created for masque_* items, so that Update can call Boule.Update
        /// on each of them every frame.
        /// </summary>
        private ArrayList _masqueManager;

        private World _world;

        private float _maxPositionSprite;

        /// <summary>
        /// Passed by reference to GameObjectManager.Update, which may change it.
        /// </summary>
        bool hasToLoad = false;
        bool isLoading = false;
        bool hasToLoadLevel = false;
        private bool level1destroyed = false;

        private AutelTuto _autelTuto;

        private Serpent _serpent;
        private InterfaceManager _interfaceManager;

        private ArrayList _bodyZone1;

        private Camera2D _camera;
        private ContentManager _contentManager;
        /// <summary>
        /// Seconds spent dead. After more than 2 seconds the snake respawns and this goes back to
        /// 0.
        /// </summary>
        private float timeToDie = 0;
        private WwiseSharp.WwiseSharpGameObject _GOenv;
        private WwiseSharpEngine e;
        private bool hasPlayedDeath = false;

        /// <summary>
        /// Overwritten by every LoadData call, but PreloadObjects only runs after the first file,
        /// so that file's value is the one used.
        /// </summary>
        private Vector2 snakeSpawnPosition;

        private TotemManager _totemmanager;

        /// <summary>
        /// One-shot flags, so the audio switch and the wheel event fire only the first time each X
        /// threshold is crossed.
        /// </summary>
        private bool flagpierre = false;
        private bool flagroue = false;

        /// <summary>
        /// Index into levels of the file LoadData reads. LoadNextLevel increments it.
        /// </summary>
        private int iLevel;
        private string[] levels;

        /// <summary>
        /// A 1×1 texture filled with black in the constructor and stretched over 1280×720 to draw
        /// the fade.
        /// </summary>
        private Texture2D textureFade;
        private float fadeRemaining = 0;
        /// <summary>
        /// The fade runs INIT, then TO_COLOR for 3 seconds, TOTAL_COLOR for 1 second, FROM_COLOR
        /// for 3 seconds, then STOP.
        /// </summary>
        private enum Fade { INIT, TO_COLOR, TOTAL_COLOR, FROM_COLOR, STOP };
        private Fade fadeState = Fade.STOP;

        private bool creditFade = false;

        /// <summary>
        /// Work produced on the loader thread and run on the game thread by UpdateGameObjects. It
        /// runs in FIFO order, so tasks keep the order of the items in the files.
        /// </summary>
        ConcurrentQueue<ThreadStart> toDo = new ConcurrentQueue<ThreadStart>();
        /// <summary>
        /// Keyed by item Name. Names must be unique, because Dictionary.Add throws on a repeated
        /// key while the task runs on the game thread.
        /// </summary>
        Dictionary<String, Vector2> cameraBounds = new Dictionary<String, Vector2>();
        /// <summary>
        /// Positions of camera markers after the first two. Each fade transition takes two of them,
        /// a minimum then a maximum.
        /// </summary>
        Queue<Vector2> cameraBoundQueue = new Queue<Vector2>();
        /// <summary>
        /// Half of the 1280×720 area the fade covers. A minimum bound is moved right by 640 and a
        /// maximum bound left by 640.
        /// </summary>
        Vector2 HalfScreen = new Vector2(640, 360);

        Dictionary<String, Vector2> spawnPoints = new Dictionary<String, Vector2>();
        Queue<Vector2> spawnPointsQueue = new Queue<Vector2>();
        /// <summary>
        /// Positions of marqueur_finlvl items in file order. When the snake passes the X of the
        /// front one, it is removed and a fade begins.
        /// </summary>
        Queue<Vector2> teleportPoints = new Queue<Vector2>();

        /// <summary>
        /// Seconds left in the current fade state. It can go negative by one frame's elapsed time
        /// before the state advances.
        /// </summary>
        private float fDurationRemaining = 0;
        private SimpleDemo8 sd8;

        /// <summary>
        /// Horizontal shift added to every item of the file being read. It is chosen per iLevel in
        /// LoadData.
        /// </summary>
        private Vector2 dataOffset = Vector2.Zero;
        /// <summary>
        /// Starts at 10 and goes up by one for each Roue5 or Roue7 created. Each wheel gets a
        /// distinct number passed to its constructor.
        /// </summary>
        uint cptRoue = 10;

        /// <summary>
        /// Keeps the shared engine objects and creates the per-session managers. The camera bounds
        /// start unlimited so nothing clamps before the first camera markers load.
        /// </summary>
        public Level(string[] levels, World world, Loader loader, SpriteBatch spriteBatch, Serpent serpent, WwiseSharpGameObject GOenv, InterfaceManager interfaceManager, Camera2D camera, WwiseSharpEngine en, SimpleDemo8 sd8)
        {
            this.sd8 = sd8;
            this.levels = levels;
            e = en;
            _world = world;
            _serpent = serpent;
            _interfaceManager = interfaceManager;
            _camera = camera;
            // Float extremes on both axes mean no camera clamping until a marqueur_cam item sets a
            // real bound.
            _camera.MinPosition = new Vector2(float.MinValue, float.MinValue);
            _camera.MaxPosition = new Vector2(float.MaxValue, float.MaxValue);
            _GOenv = GOenv;

            _bodyZone1 = new ArrayList();

            _marqueurSonManager = new MarqueurSonManager(GOenv);
            _marqueurSpawnManager = new MarqueurSpawnManager(GOenv);

            _plateformeMobileManager = new PlateformeMobileManager();

            _sliderManager = new SliderManager();
            _masqueManager = new ArrayList();

            _totemmanager = new TotemManager();

            _maxPositionSprite = 0;

            _spriteBatch = spriteBatch;
            _gameObjectManager = new GameObjectManager();

            _autelTuto = new AutelTuto(_world, _serpent, GOenv);

            this.loader = loader;
            // Fade texture: one pixel set to black, later tinted only in alpha.
            textureFade = new Texture2D(spriteBatch.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
            textureFade.SetData(new Color[1] { Color.Black });

        }
        /// <summary>
        /// Runs queued loader tasks before the object update, so objects added this frame are
        /// updated in the same frame.
        /// </summary>
        public void UpdateGameObjects(GameTime gameTime)
        {
            //This is for asynchronous low-level execution
            ThreadStart task;
            int i = 0;
            // ++i is evaluated before TryDequeue, so at most nine tasks run per call. When the
            // limit is reached the loop stops before dequeuing, so no task is taken and dropped.
            while (++i < 10 && toDo.TryDequeue(out task))
            {
                task.Invoke();
            }
            //This it where the actual update is handled
            _gameObjectManager.Update(gameTime, ref hasToLoad);
        }

        /// <summary>
        /// Drains loader tasks and fires X-position audio triggers even before the level is ready.
        /// Everything after the IsReady check needs loaded data.
        /// </summary>
        public void Update(GameTime gametime, Vector2 serpentPosition)
        {
            UpdateGameObjects(gametime);
            // X is compared against raw level coordinates, the same units as item positions,
            // before any division by 64.
            if (!flagpierre && serpentPosition.X > 21000)
            {
                this._GOenv.SetSwitch("SubZone", "Two");
                flagpierre = true;
            }
            if (!flagroue && serpentPosition.X > 37000)
            {
                this._GOenv.PostEvent("Play_Wheel");
                flagroue = true;
            }

            // Until the first file is parsed and the preload is done, managers and respawn logic
            // are skipped.
            if (!IsReady) { return; }
            _autelTuto.Update(gametime);
            _totemmanager.Update(gametime);
            _plateformeMobileManager.Update(gametime);
            _sliderManager.Update(gametime);
            _interfaceManager.Update(gametime);
            if (_animationTitre != null)
            {
                _animationTitre.Update(gametime, _serpent, _camera);
            }
            foreach (Boule boule in _masqueManager)
            {
                boule.Update();
            }

            // Moves to the next sound marker once the snake passes the current one's X, as long as
            // the manager reports more are available.
            if (_marqueurSonManager.GetMarqueurSon() != null)
            {
                if (serpentPosition.X > _marqueurSonManager.GetMarqueurSon().GetPosition().X && _marqueurSonManager.HasMarqueurSonAvailable())
                {
                    _marqueurSonManager.NextMarqueur();
                }
            }


            // Only the front teleport point is checked, so end markers must appear in increasing X
            // order to trigger one after another.
            if (teleportPoints.Count != 0 && serpentPosition.X > teleportPoints.Peek().X)
            {
                teleportPoints.Dequeue();
                fadeState = Fade.INIT;
            }
            // During every fade state the camera snaps straight to its target instead of easing,
            // and tracking is forced on.
            if (fadeState != Fade.STOP)
            {
                _camera.Jump2Target();
                _camera.EnablePositionTracking = true;
            }

            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            {
                {
                    // The Back button respawns the snake at the current spawn marker, only while
                    // the sound marker index is below 4. Positions are divided by 64 into
                    // simulation units.
                    if ((gamePadState.IsButtonDown(Buttons.Back))
                        && _marqueurSpawnManager.CanSpawn() && _serpentCanSpawn && _marqueurSonManager.GetIndex()<4)
                    {
                        _serpent.SetPosition(_marqueurSpawnManager.GetMarqueurSpawn().GetPosition() / 64);
                        // Blocks another respawn until Back is released (see the IsButtonUp check
                        // below), so holding the button teleports once.
                        _serpentCanSpawn = false;
                    }
                    // On death, time adds up every frame and the death sound plays once. Past 2
                    // seconds the snake is moved to the spawn marker and the timer and sound flag
                    // reset.
                    if (_serpent.IsDead() && _marqueurSpawnManager.CanSpawn() && _serpentCanSpawn)
                    {
                        timeToDie = timeToDie + (float)gametime.ElapsedGameTime.TotalSeconds;

                        if (!hasPlayedDeath)
                        {
                            _GOenv.PostEvent("Play_Death");
                            hasPlayedDeath = true;
                        }

                        if (timeToDie > 2)
                        {

                            _serpent.SetPosition(_marqueurSpawnManager.GetMarqueurSpawn().GetPosition() / 64);
                            _serpentCanSpawn = false;
                            timeToDie = 0;
                            hasPlayedDeath = false;


                        }
                    }
                    // Reads the pad again rather than reusing gamePadState. Once Back is up,
                    // respawn is allowed again; this also re-enables respawn on the frame after a
                    // death respawn.
                    if (GamePad.GetState(PlayerIndex.One).IsButtonUp(Buttons.Back))
                    {
                        _serpentCanSpawn = true;
                    }
                    // Advances to the next spawn marker once the snake passes the X of the one
                    // CheckMarqueur returns.
                    if (_marqueurSpawnManager.CheckMarqueur() != null && serpentPosition.X > _marqueurSpawnManager.CheckMarqueur().GetPosition().X)
                    {
                        _marqueurSpawnManager.NextMarqueur();
                    }
                    // Locks the camera onto the credits once the snake is within 150 units of
                    // them. Tracking is cleared so the fixed position holds.
                    if (creditsLoaded && !creditsDone && serpentPosition.X > creditsPosition.X - 150)
                    {
                        creditsDone = true;
                        _camera.TrackingBody = null;
                        _camera.Position = (creditsPosition + positionToLockCameraRelativeToCredits) * 0.375f;
                    }

                    // Runs after the lock check, so once creditsDone is set this no longer fires.
                    // The switch is set every frame while the snake is between 500 and 150 units
                    // before the credits.
                    if (creditsLoaded && !creditsDone && serpentPosition.X > creditsPosition.X - 500)
                    {
                        this._GOenv.SetSwitch("SubZone", "Two");
                    }

                    if (creditsDone)
                    {
                        // Lowers zoom toward 0.5 at 0.1 per second. At 60 frames per second a zoom
                        // of 1.0 becomes about 0.99833 after one frame, and the clamp stops it
                        // exactly at 0.5.
                        if (_camera.Zoom > zoomForCameraCredits)
                        {
                            _camera.Zoom = MathHelper.Clamp(_camera.Zoom - (float)(unzoomForCameraCreditsPerSecond * gametime.ElapsedGameTime.TotalSeconds), zoomForCameraCredits, _camera.Zoom);
                        }
                        // Moves the credits up by creditsMovePerSecond times the frame time. At 60
                        // frames per second that is about 1.67 units per frame.
                        Vector2 newPosToCredits = credits.GetPositionCurrentFrame();
                        newPosToCredits.Y = newPosToCredits.Y + creditsMovePerSecond * (float)gametime.ElapsedGameTime.TotalSeconds;
                        credits.SetPosition(newPosToCredits);
                        // creditFade keeps this to one fade, even though the credits keep moving
                        // below the threshold.
                        if (newPosToCredits.Y < creditsPositionToStartFadeOfDeath && !creditFade)
                        {

                            fadeState = Fade.INIT;
                            creditFade = true;
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Draws the first planes and the title animation, then advances and draws the fade. The
        /// fade state machine is driven from this draw call, not from Update.
        /// </summary>
        public void DrawFirstAndSecondPlan(GameTime gameTime, Camera2D camera)
        {
            _gameObjectManager.DrawFirstAndSecondPlan(_spriteBatch, camera);
            if (_animationTitre != null)
            {
                if (!_animationTitre.AnimationFinished())
                {
                    _animationTitre.Draw(gameTime, _spriteBatch, camera);
                }
            }

             // Update only sets INIT. The first draw after that starts the 3-second fade-to-black.
             if (fadeState == Fade.INIT)
             {
                 
                 fDurationRemaining = 3f;
                 
                 fadeState = Fade.TO_COLOR;
             }
             else if (fadeState != Fade.STOP)
             {
                 fDurationRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                 // A loop rather than a single step, so one long frame can cross several states.
                 // Leftover time carries into the next state through the += additions.
                 while (fadeState != Fade.STOP && fDurationRemaining < 0.0f)
                 {
                     switch (fadeState)
                     {
                         case Fade.TO_COLOR:
                             {
                                 fadeState = Fade.TOTAL_COLOR;
                                 // Adds the 1-second black hold to the negative remainder. For
                                 // example, -0.02 becomes 0.98, so the total timing is kept.
                                 fDurationRemaining += 1;
                                 // Needs at least two queued camera bounds and one start marker.
                                 // It uses exactly two bounds (minimum, then maximum) and one
                                 // spawn point per transition, and moves the snake while the
                                 // screen is fully black.
                                 if (cameraBoundQueue.Count > 1 && spawnPointsQueue.Count != 0)
                                 {
                                     // Same conversion as in LoadData. A bound marker at X 4000
                                     // gives a minimum of 4000 × 0.375 + 640 = 2140. The Y bounds
                                     // are kept.
                                     _camera.MinPosition = new Vector2(cameraBoundQueue.Dequeue().X* 0.375f + HalfScreen.X, _camera.MinPosition.Y);
                                     _camera.MaxPosition = new Vector2(cameraBoundQueue.Dequeue().X * 0.375f - HalfScreen.X, _camera.MaxPosition.Y);
                                     _serpent.SetPosition(ToSimUnits(spawnPointsQueue.Dequeue()));
                                     _camera.Jump2Target();
                                 }
                                 else
                                 {
                                     // With no next section left, the loader thread is stopped,
                                     // Wwise game objects are unregistered and the engine
                                     // terminated, and the process exits with code 0.
                                     StopLoad();
                                     e.UnregisterAllGameObject();
                                     e.Term();
                                     System.Environment.Exit(0);

                                     return;
                                 }
                                 break;
                             }
                         case Fade.TOTAL_COLOR:
                             {
                                 fadeState = Fade.FROM_COLOR;
                                 // Starts the 3-second fade back in and turns camera tracking on
                                 // again.
                                 fDurationRemaining += 3f;
                                 _camera.EnablePositionTracking = true;
                                 
                                 break;
                             }
                         case Fade.FROM_COLOR:
                             {
                                 fadeState = Fade.STOP;
                                 fDurationRemaining = 0;
                                 break;
                             }
                     }
                 }

             }

             // The black pixel is tinted only in alpha with NonPremultiplied blending. TO_COLOR
             // alpha is 1 - remaining/3: 0 at 3 seconds left, 0.5 at 1.5, 1 at 0.
             switch (fadeState)
            {
                case Fade.TO_COLOR:
                    {

                        _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                        _spriteBatch.Draw(textureFade, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, 1f - fDurationRemaining/3f));
                        _spriteBatch.End();
                        break;
                    }
                case Fade.TOTAL_COLOR:
                    {
                        _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                        _spriteBatch.Draw(textureFade, new Rectangle(0, 0, 1280, 720), Color.White);
                        _spriteBatch.End();
                        break;
                    }
                case Fade.FROM_COLOR:
                    {
                        _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                        // Fade back in: alpha is remaining/3, going from 1 at 3 seconds left down
                        // to 0.
                        _spriteBatch.Draw(textureFade, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, fDurationRemaining / 3f));
                        _spriteBatch.End();
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the remaining planes, then the current tutorial marker once the snake has passed
        /// its X or the marker itself asks to be drawn.
        /// </summary>
        public void DrawOtherPlan(Vector2 serpentPosition, Camera2D camera)
        {
            _gameObjectManager.DrawOtherPlan(_spriteBatch, camera);

            if (serpentPosition.X > _interfaceManager.GetPositionCurrentMarqueur().X || _interfaceManager.GetCurrentMarqueur().HasToBeDrawn())
            {
                _interfaceManager.DrawCurrentMarqueur(_camera, _spriteBatch);
            }

        }
        /// <summary>
        /// Divides by 64. For example, (640, 320) becomes (10, 5) in the units given to World
        /// bodies.
        /// </summary>
        public static Vector2 ToSimUnits(Vector2 f)
        {
            return f / 64;
        }

        public void LoadData(bool initScrollSpeed)
        {
            // Called on the loader thread before parsing each file.
            _gameObjectManager.LoadNewLevel();
            // Texture file names are split on '/' and '.', and sub[1] picks the item kind.
            // "dir/boule_01.png" gives "boule_01". A name with no separator throws here, and
            // Load's catch then ends loading.
            char[] sep = { '/', '.' };
   

            FarseerPhysics.Gleed.Level data;
            // The path is relative to the working directory, with ".xml" appended to the entry in
            // levels.
            using (Stream stream = new FileStream(levels[iLevel] + ".xml", FileMode.Open))
            {
                XmlSerializer reader = new XmlSerializer(typeof(FarseerPhysics.Gleed.Level));
                data = (FarseerPhysics.Gleed.Level)reader.Deserialize(stream);
            }
          
            // Sampled before this file's items are queued, so it reflects the snake position when
            // loading begins.
            snakeSpawnPosition = _serpent.GetCenterPosition();
           
            // Files past index 3 keep whatever offset the previous file set, because only the
            // listed cases assign dataOffset.X.
            switch (iLevel)
            {
                case 0:
                    dataOffset.X = 0;
                    break;
                case 1:
                    dataOffset.X = 17154;
                    break;
                case 2:
                    dataOffset.X = 33947;
                    break;
                case 3:
                    dataOffset.X = 60000;
                    break;
                default:
                    break;
            }
            // The draw layer is 10 - layer. File layer 0 goes to layer 10 and file layer 3 to
            // layer 7.
            for (int layer = 0; layer < data.Layers.Count; layer++)
            {
                if (Exiting) { return; }
                // Scroll speeds are only set from the first file. LoadNextLevel passes false so
                // later files keep them.
                if (initScrollSpeed)
                    _gameObjectManager.SetScrollSpeed(10 - layer, data.Layers[layer].ScrollSpeed);
                for (int item = 0; item < data.Layers[layer].Items.Count; item++)
                {
                    if (Exiting) { return; }
                    // A per-iteration copy. The lambdas capture it instead of the for variable
                    // layer, which is shared across iterations and would hold the final count by
                    // the time the tasks run.
                    int layerAct = layer;
                    // Every item is cast to TextureItem. Any other item type throws
                    // InvalidCastException, which stops the load through Load's catch.
                    TextureItem itemTexture = (TextureItem)data.Layers[layerAct].Items[item];

                    // The offset is added once here, so every case below, including the deferred
                    // lambdas, sees the shifted position.
                    itemTexture.Position += dataOffset;
                    string[] sub = itemTexture.texture_filename.Split(sep);
                    switch (sub[1])
                    {
                        // Loading and unloading markers produce nothing.
                        case "marqueur_chargement":
                            break; 
                        case "marqueur_dechargement":
                            break;
                        // The five altar pieces build their GameObject on the loader thread and
                        // register it with AutelTuto and the manager later, on the game thread.
                        case "mecanisme_hotel":
                            {
                                GameObject gameObject = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    _autelTuto.AddGameObjectMecanisme(gameObject);

                                    _gameObjectManager.AddGameObject(gameObject, 10-layerAct);
                                });
                            }
                            break;
                        case "tete_gauche_hotel":
                            {
                                GameObject gameObject = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    _autelTuto.AddGameObjectTeteGauche(gameObject);

                                    _gameObjectManager.AddGameObject(gameObject, 10-layerAct);
                                });
                            }
                            break;
                        case "tete_droite_hotel":
                            {
                                GameObject gameObject = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    _autelTuto.AddGameObjectTeteDroite(gameObject);

                                    _gameObjectManager.AddGameObject(gameObject, 10 - layerAct);
                                });
                            }
                            break;
                        case "pierre_hotel":
                            {
                                GameObject gameObject = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    _autelTuto.AddGameObjectPierre(gameObject);

                                    _gameObjectManager.AddGameObject(gameObject, 10 - layerAct);
                                });
                            }
                            break;
                        case "menotte":
                            {
                                GameObject gameObject = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    _autelTuto.AddGameObjectMenotte(gameObject);

                                    _gameObjectManager.AddGameObject(gameObject, 10 - layerAct);
                                });
                            }
                            break;
                        // Both marker names are handled the same way. Only their order across the
                        // files decides which becomes the minimum bound, the maximum bound or a
                        // queued transition bound.
                        case "marqueur_cam_hautgauche":
                        case "marqueur_cam_basdroite":
                            if (!minCam)
                            {
                                // Only X is bounded. Y stays open on this side, and the maximum
                                // case below likewise leaves Y open.
                                _camera.MinPosition = new Vector2(itemTexture.Position.X*0.375f + HalfScreen.X, float.MinValue);
                                minCam = true;
                            }
                            else if (!maxCam)
                            {
                                _camera.MaxPosition = new Vector2(itemTexture.Position.X * 0.375f - HalfScreen.X, float.MaxValue);
                                maxCam = true;
                            }
                            else
                            {
                                toDo.Enqueue(() =>
                                {
                                    cameraBounds.Add(itemTexture.Name, itemTexture.Position);
                                    cameraBoundQueue.Enqueue(itemTexture.Position);
                                });
                            }                                
                            break;
                        // Built directly on the loader thread. The next two cases call into
                        // _animationTitre, so this item must come before them in the file or they
                        // hit null.
                        case "cinematique_titre_camera":
                            {
                                _animationTitre = new AnimationTitre(loader, itemTexture.Position, _GOenv);
                                break;
                            }
                        case "cinematique_titre_cinematique":
                            {
                                _animationTitre.SetPositionCinematique(itemTexture.Position);
                                break;
                            }
                        case "titre_in_game_01":
                            {
                                _animationTitre.SetPositionTitre(itemTexture.Position);
                                break;
                            }
                        // The body is created and positioned on the game thread and not kept by
                        // Level.
                        case "pivot":
                            {
                                toDo.Enqueue(() =>
                                {
                                    Pivot p = new Pivot(_world, 0.25f);
                                    p.Position = ToSimUnits(itemTexture.Position);
                                });
                                break;
                            }
                        case "mort":
                            {
                                toDo.Enqueue(() =>
                                {
                                    // Body size is 2 × Origin × Scale / 64. An Origin of (32, 16)
                                    // with Scale (1, 1) gives 1 × 0.5 simulation units.
                                    Mort m = new Mort(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64);
                                    m.Position = ToSimUnits(itemTexture.Position);
                                });
                                break;
                            }
                        case "boule_01":
                            {
                                toDo.Enqueue(() =>
                                {
                                // Same sizing as Mort, plus the item's density. The GameObject is
                                // bound to the body and marked physical.
                                Boule b = new Boule(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, itemTexture.Density, _GOenv);
                                b.Position = ToSimUnits(itemTexture.Position);

                                _gameObjectManager.AddGameObject(new GameObject(sub[1], itemTexture.Position,itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, b, true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10-layerAct);
                                });
                                break;
                            }
                        case "marqueur_spawn":
                            {
                                Animation animation = new Animation();
                                // A spawn marker gets its own Animation and always goes on layer
                                // 2, whatever its file layer.
                                animation.Initialize(sub[1], loader, 2f, false, itemTexture.Position, null, 3);
                                GameObject go = new GameObject(animation, itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, null, false, data.Layers[layerAct].ScrollSpeed, null, null);
                                MarqueurSpawn m = new MarqueurSpawn(go, itemTexture.Position);
                                toDo.Enqueue(() =>
                                {
                                    _marqueurSpawnManager.AddMarqueurSpawn(m);
                                    _gameObjectManager.AddGameObject(go, 2);
                                });
                                break;
                            }
                        case "marqueur_son":
                            {
                                MarqueurSon m = new MarqueurSon(itemTexture.Position);
                                toDo.Enqueue(() =>
                                {
                                    _marqueurSonManager.AddMarqueurSon(m);
                                });
                                break;
                            }
                        // Mask bodies are 0.8 of the sprite size. Origin (50, 50) with Scale (1,
                        // 1) gives 100 × 0.8 / 64 = 1.25 units per side. They are kept in
                        // _masqueManager so Update ticks them.
                        case "masque_1":
                        case "masque_2":
                        case "masque_3":
                            {
                                toDo.Enqueue(() =>
                                {
                                    Boule boule = new Boule(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X * 0.8f / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y * 0.8f / 64, itemTexture.Density, _GOenv);
                                    boule.Position = ToSimUnits(itemTexture.Position);

                                    boule.SetPosition(ToSimUnits(itemTexture.Position));
                                    _masqueManager.Add(boule);

                                    GameObject go = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, boule, true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                    _gameObjectManager.AddGameObject(go, 10 - layerAct);
                                });
                                break;
                            }
                        // A slider registers its own position as its first path point. Its
                        // GameObject starts at the body position scaled back up by 64.
                        case "slider":
                        case "slider2":
                            {
                                toDo.Enqueue(() =>
                                {
                                Slider s = new Slider(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, _serpent, _GOenv);
                                s.SetPositionPivot(ToSimUnits(itemTexture.Position));
                                _sliderManager.AddSlider(s);
                                _sliderManager.AddPositionToSlider(ToSimUnits(itemTexture.Position), itemTexture.vitesseSlider);

                                _gameObjectManager.AddGameObject(new GameObject(sub[1], s.GetPosition()*64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, s.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10-layerAct);
                                });
                                break;
                            }
                        case "slider_position":
                            {
                                toDo.Enqueue(() =>
                                {
                                _sliderManager.AddPositionToSlider(ToSimUnits(itemTexture.Position), itemTexture.vitesseSlider);
                                });
                                break;
                            }
                        // Only a physics wheel is created; no GameObject is drawn for it.
                        case "roue":
                            {
                                toDo.Enqueue(() =>
                                {
                                new Roue(_world, itemTexture.radius, ToSimUnits(itemTexture.Position), itemTexture.goLeft);
                                });
                                break;
                            }
                        case "roue5Pivot":
                            {
                                toDo.Enqueue(() =>
                                {
                                    // cptRoue is read and incremented inside the task, so wheels
                                    // are numbered in the order the game thread runs them.
                                    Roue5 roue = new Roue5(_world, itemTexture.radius, itemTexture.RotationRoue, ToSimUnits(itemTexture.Position), itemTexture.goLeft, e, cptRoue);
                                    cptRoue += 1;
                                    //On fixe l'échelle de la roue à la suite pour quel soit au balle
                                    float scaleRoue = itemTexture.radius/5;

                                    // The sprite is scaled by radius / 5. A radius of 10 doubles
                                    // the item scale and a radius of 5 leaves it unchanged.
                                    _gameObjectManager.AddGameObject(new GameObject(sub[1], roue.GetBody().Position*64, itemTexture.Scale * scaleRoue, itemTexture.Rotation, loader, itemTexture.timeAnimation, roue.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10 - layerAct);
                                });
                                break;
                            }
                        case "roue7Pivot":
                            {
                                toDo.Enqueue(() =>
                                {
                                Roue7 roue = new Roue7(_world, itemTexture.radius, itemTexture.RotationRoue, ToSimUnits(itemTexture.Position), itemTexture.goLeft, e, cptRoue);
                                cptRoue += 1;
                                _gameObjectManager.AddGameObject(new GameObject(sub[1], roue.GetBody().Position * 64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, roue.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10 - layerAct);
                                });
                                break;
                            }

                        case "marqueur_tuto":
                            {
                                toDo.Enqueue(() =>
                                {
                                    _interfaceManager.AddMarqueurInterface(ToSimUnits(itemTexture.Position)*64);
                                });
                                break;
                            }
                        case "block_ld":
                            {
                                toDo.Enqueue(() =>
                                {
                                    BlockLD b = new BlockLD(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, itemTexture.Density, itemTexture.Rotation);

                                    b.Position = ToSimUnits(itemTexture.Position);
                                });
                                break;
                            }
                        case "tirable":
                            {
                                toDo.Enqueue(() =>
                                {
                                    // The GameObject takes the body's position times 64 after the
                                    // Tirable constructor has placed it.
                                    Tirable t = new Tirable(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, ToSimUnits(itemTexture.Position));
                                    _gameObjectManager.AddGameObject(new GameObject(sub[1], t.GetBody().Position*64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, t.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10-layerAct);
                                });
                                break;
                            }
                        case "bouton off":
                            {
                                toDo.Enqueue(() =>
                                {
                                // _plateformeActivable is read when the task runs. A button is
                                // linked to the most recent plateforme_activable queued before it,
                                // or null if none came earlier.
                                Bouton b = new Bouton(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, ToSimUnits(itemTexture.Position),_plateformeActivable, this._GOenv);

                                GameObject go = new GameObject(sub[1], b.GetBody().Position*64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, b.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                b.SetGameObject(go);
                                _gameObjectManager.AddGameObject(go, 10-layerAct);
                                });
                                break;
                            }
                        case "plateforme_activable":
                            {
                                toDo.Enqueue(() =>
                                {
                                    PlateformeActivable p = new PlateformeActivable(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, ToSimUnits(itemTexture.Position), this._GOenv);
                                    // Each platform replaces the field, so buttons queued after a
                                    // later platform link to that later one.
                                    _plateformeActivable = p;
                                    _gameObjectManager.AddGameObject(new GameObject(sub[1], p.GetBody().Position*64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, p.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10-layerAct);
                                   
                                });
                                break;
                            }
                        case "totem":
                        case "totem_tirer":
                            {
                                toDo.Enqueue(() =>
                                {
                                Totem t = new Totem(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, ToSimUnits(itemTexture.Position), this._GOenv);

                                _gameObjectManager.AddGameObject(new GameObject(sub[1], t.GetBody().Position * 64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, t.GetBody(), true, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped), 10 - layerAct);
                                _totemmanager.Add(t);
                            });
                                break;
                            }
                        case "collectible":
                            {
                                GameObject go = new GameObject(sub[1], itemTexture.Position, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, false, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped);
                                toDo.Enqueue(() =>
                                {
                                    // The Collectible gets the manager, its layer and its
                                    // GameObject along with the snake and audio object.
                                    Collectible c = new Collectible(_world, itemTexture.Origin.X * 2 * itemTexture.Scale.X / 64, itemTexture.Origin.Y * 2 * itemTexture.Scale.Y / 64, itemTexture.Density, this._gameObjectManager, 10-layerAct, go, this._serpent, this._GOenv);
                                    c.Position = ToSimUnits(itemTexture.Position);

                                    _gameObjectManager.AddGameObject(go, 10-layerAct);
                                });
                                break;
                            }
                        case "credits_noms":
                            {
                                // The credits are moved 500 units down before their GameObject is
                                // built. creditsPosition later takes this shifted position.
                                itemTexture.Position.Y = itemTexture.Position.Y + 500;
                                GameObject go = new GameObject(sub[1], ToSimUnits(itemTexture.Position)*64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, itemTexture.isPhysical, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped, itemTexture.isPhysical ? itemTexture : null, itemTexture.isPhysical ? _world : null);
                                toDo.Enqueue(() =>
                                {
                                    this.creditsPosition = itemTexture.Position;
                                    credits = go;
                                    _gameObjectManager.AddGameObject(credits, 10 - layerAct);
                                    this.creditsLoaded = true;

                                });

                                break;
                            }
                        // End markers are queued in file order; Update compares the snake only
                        // against the front one.
                        case "marqueur_finlvl":
                            {

                                toDo.Enqueue(() =>
                                {
                                    teleportPoints.Enqueue(itemTexture.Position);
                                });

                                break;
                            }
                        case "marqueur_debutlvl":
                            {

                                toDo.Enqueue(() =>
                                {
                                    // Start markers go into both the dictionary, where names must
                                    // be unique, and the queue that fade transitions draw from.
                                    spawnPoints.Add(itemTexture.Name, itemTexture.Position);
                                    spawnPointsQueue.Enqueue(itemTexture.Position);
                                });
                                break;
                            }
                        // Unlisted kinds become plain GameObjects only when visible or physical.
                        // Physical ones also get the item and the World.
                        default:
                            if (itemTexture.isVisible || itemTexture.isPhysical)
                            {
                                GameObject go = new GameObject(sub[1], ToSimUnits(itemTexture.Position) * 64, itemTexture.Scale, itemTexture.Rotation, loader, itemTexture.timeAnimation, null, itemTexture.isPhysical, data.Layers[layerAct].ScrollSpeed, itemTexture.isLooped, itemTexture.isPhysical ? itemTexture : null, itemTexture.isPhysical ? _world : null);
                                toDo.Enqueue(() =>
                                {
                                    _gameObjectManager.AddGameObject(go, 10 - layerAct);
                                });
                            }
                            break;
                    }
                }
            }
            // Set after the first file and again after each later one. Update starts doing more
            // once this and IsPreloadReady are both true.
            IsDataLoaded = true;
        }

        /// <summary>
        /// The loader thread started by LoadInBackground.
        /// </summary>
        Thread t;
        public void LoadInBackground()
        {
            t = new Thread(Load);
            t.Start();
        }
       
        /// <summary>
        /// Does nothing if loading never started. Otherwise it sets Exiting, interrupts the thread
        /// if it is blocked in a wait, and blocks until it ends.
        /// </summary>
        public void StopLoad()
        {
            if (t != null)
            {
                Exiting = true;
                t.Interrupt();
                t.Join();
               
            }
        }

        /// <summary>
        /// Runs on the loader thread. It parses the first file, waits for its tasks and preloads
        /// near the spawn, loads everything, then moves on to the remaining files. Exiting is
        /// checked between steps.
        /// </summary>
        public void Load()
        {
           
            // Any exception ends loading quietly, including the ThreadInterruptedException that
            // StopLoad can cause.
            try
            {
                LoadData(true);
                if (Exiting) { return; }
                PreloadObjects();
                if (Exiting) { return; }
                LoadObjects();
                if (Exiting) { return; }
                LoadNextLevel();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recurses once per remaining file. Each file is parsed without resetting scroll speeds
        /// and then fully loaded after its tasks drain.
        /// </summary>
        private void LoadNextLevel()
        {
            iLevel++;
            if (iLevel < levels.Length)
            {
                if (Exiting) { return; }
                LoadData(false);
                if (Exiting) { return; }
                LoadObjects();
                if (Exiting) { return; }
                LoadNextLevel();
            }
        }

        /// <summary>
        /// This will preload all textures needed for the level, but no data
        /// other than the spawn position for the snake.
        /// </summary>
        public void PreloadObjects()
        {
            // Waits, yielding the thread, until the game thread has run every queued task. Only
            // then are textures loaded up to 2000 units past the spawn X and IsPreloadReady set.
            while (!toDo.IsEmpty)
            {
                if (Exiting) { return; }
                Thread.Yield();
            }
            if (Exiting) { return; }
            loader.LoadBefore(snakeSpawnPosition.X + 2000);
            IsPreloadReady = true;

        }
        public void LoadObjects()
        {
            while (!toDo.IsEmpty)
            {
                if (Exiting) { return; }
                Thread.Yield();
            }
            if (Exiting) { return;}
            loader.LoadAll();
        }
        /// <summary>
        /// Returns false while no title camera item has been read, otherwise whatever the title
        /// animation reports.
        /// </summary>
        public bool AnimationStarted()
        {
            if (_animationTitre != null)
            {
                return _animationTitre.AnimationStarted();
            }
            return false;
        }
    }
}
