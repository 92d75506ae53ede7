using System.Collections;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Serpentes.Tests;

/// <summary>
/// The jobs in the order a player meets them along the levels (the fixture has already passed the
/// explicative images and freed the snake from the altar, as a player does first).
/// </summary>
[Collection("Game")]
[TestCaseOrderer("Serpentes.Tests.ByName", "Serpentes.Tests")]
public class PlaythroughTests(GameFixture game)
{
    /// <summary>
    /// Reads private fields by reflection, as GameFixture.Get does.
    /// </summary>
    private static T Get<T>(object owner, string name) => GameFixture.Get<T>(owner, name);
    private FarseerPhysics.Level Level => game.Level;
    private Tete Left => game.Snake.GetTeteG();
    private Tete Right => game.Snake.GetTeteD();

    [Fact]
    public void A01_LevelsLoadEveryItemKind()
    {
        // Waits up to 60 s for the level's creditsLoaded flag, since the fixture only waited for
        // the first level to be ready.
        game.Until(() => Get<bool>(Level, "creditsLoaded"), 60);
        game.Do(() =>
        {
            List<Body> bodies = game.Bodies.ToList();
            // The exact-type test leaves out any subclass of Pivot. The subtraction means the
            // count must be 3 + 5 + 7 + 2 = 17 plain pivots.
            Assert.Equal(3, bodies.Count(b => b.GetType() == typeof(Pivot)) - 5 - 7 - 2);
            Assert.Equal(4, bodies.Count(b => b is Boule));
            Assert.Equal(4, bodies.Count(b => b is Collectible));
            Assert.Equal(2, bodies.Count(b => b is CorpsRoue));
            Assert.Equal(6, bodies.Count(b => b is PivotObjet));
            Assert.Equal(2, bodies.Count(b => b is Mort));
            Assert.True(bodies.Count(b => b is BlockLD) > 10);
            Assert.Equal(6, Get<Queue<Vector2>>(Level, "cameraBoundQueue").Count);
            Assert.Equal(3, Get<Queue<Vector2>>(Level, "spawnPointsQueue").Count);
            Assert.Equal(3, Get<Queue<Vector2>>(Level, "teleportPoints").Count);
            Assert.Equal(7, Get<ArrayList>(Get<MarqueurSpawnManager>(Level, "_marqueurSpawnManager"), "_marqueurSpawnList").Count);
            Assert.Equal(6, Get<ArrayList>(Get<MarqueurSonManager>(Level, "_marqueurSonManager"), "_marqueurSonList").Count);
            Assert.Equal(2, Get<ArrayList>(Get<SliderManager>(Level, "_sliderManager"), "_sliderArray").Count);
            Assert.Equal(2, Get<ArrayList>(Get<TotemManager>(Level, "_totemmanager"), "_TotemList").Count);
            Assert.NotNull(Get<PlateformeActivable>(Level, "_plateformeActivable"));
            Assert.NotNull(Get<AnimationTitre>(Level, "_animationTitre"));
            // The decor marked physical got a body traced from its texture.
            Assert.Contains(bodies, b => b.FixtureList.Count > 0 && b.BodyType == BodyType.Static
                && Math.Abs(b.Position.X - 3700 / 64f) < 0.5f && Math.Abs(b.Position.Y - 816 / 64f) < 0.5f && b.GetType() == typeof(Body));
        });
    }

    [Fact]
    public void A02_ExplicativeImagesThenPlayWithMusic()
    {
        // The fixture read frame 0 before Enter and frame 1 after it, so Enter advanced the image
        // by one.
        Assert.Equal(new[] { 0, 1 }, game.ImageFrames);
        Assert.True(game.Do(() => Get<InterfaceManager>(game.Screen, "_interfaceManager").HasPassedTheExplicativeImage()));
        Assert.True(game.Posted(2, "Music") && game.Posted(2, "Ambience"));
    }

    [Fact]
    public void A03_AltarHoldsTheSnakeUntilBothHeadsTouchIt()
    {
        // The fixture took this reading before moving both heads onto the altar's sensors. The
        // next line checks that the middle segment is dynamic again afterwards.
        Assert.True(game.CenterHeldBeforeAltar);
        Assert.True(game.Posted(2, "Play_TutoMenotte1") && game.Posted(2, "Play_Tuto_Menotte2"));
        game.Do(() => Assert.Equal(BodyType.Dynamic, game.Snake.GetListSeg()[game.Snake.GetListSeg().Count / 2].BodyType));
    }

    [Fact]
    public void B01_SticksPushTheHeads()
    {
        // Both heads count as still below 1 unit per second. Waiting for this keeps leftover
        // motion out of the measured height changes.
        Func<bool> still = () => Left.LinearVelocity.Length() < 1 && Right.LinearVelocity.Length() < 1;
        game.Until(still);
        float left = game.Do(() => Left.Position.Y), right = game.Do(() => Right.Position.Y);
        // Each probe is a controller added to the Aether world, so it reads its head's accumulated
        // force on every world step until it is removed.
        var leftForce = new ForceProbe(Left.GetStruct());
        var rightForce = new ForceProbe(Right.GetStruct());
        game.Do(() => { game.AetherWorld.Add(leftForce); game.AetherWorld.Add(rightForce); });
        game.Axis(1, -1); // left stick up
        game.Seconds(0.3);
        game.Do(() => Assert.Equal(1f, game.Snake.Getseg(0).Friction)); // a pushed half slides
        // Y grows downward, so the left head must rise more than half a unit while the right one
        // stays within 0.2 of where it was.
        Assert.True(game.Do(() => Left.Position.Y) < left - 0.5f);
        Assert.InRange(game.Do(() => Right.Position.Y), right - 0.2f, right + 0.2f);
        game.Axis(1, 0);
        game.Until(still);
        game.Axis(3, -1); // right stick up
        game.Seconds(0.3);
        Assert.True(game.Do(() => Right.Position.Y) < right - 0.5f);
        // With the other stick at rest, each stick lifts its head with the same boosted force.
        Assert.Equal(leftForce.Lift, rightForce.Lift, 0.01); // 1.25 × 50 at full tilt
        // The probes are removed so they do not keep running during later tests.
        game.Do(() => { game.AetherWorld.Remove(leftForce); game.AetherWorld.Remove(rightForce); });
        game.Axis(3, 0);
        game.Frames(5);
        game.Do(() => Assert.Equal(7f, game.Snake.Getseg(0).Friction)); // an idle half grips
        Assert.True(game.Posted(4, "Play_Gnii") && game.Posted(3, "Play_Gnii"));
        // Only checks that these two values were sent for object 1 at some time, not what they
        // were.
        Assert.True(game.Do(() => game.Wwise.Rtpcs.ContainsKey((1, "Ground_Intensity")) && game.Wwise.Rtpcs.ContainsKey((1, "Elevation"))));
    }

    [Fact]
    public void B02_HintMarkerDrawnOnceReached()
    {
        // The current marker is fetched before the snake moves, so the same marker object is
        // checked after Place.
        Interface marker = game.Do(() => Get<InterfaceManager>(game.Screen, "_interfaceManager").GetCurrentMarqueur());
        Assert.False(marker.HasToBeDrawn());
        game.Place(2200, 760);
        Assert.True(marker.HasToBeDrawn());
    }

    [Fact]
    public void B03_CheckpointsAndSoundMarkersAdvance()
    {
        var spawns = Get<MarqueurSpawnManager>(Level, "_marqueurSpawnManager");
        var sounds = Get<MarqueurSonManager>(Level, "_marqueurSonManager");
        // No checkpoint has been reached yet at this point of the playthrough.
        Assert.False(spawns.CanSpawn());
        game.Place(3100, 760);
        Assert.True(spawns.CanSpawn());
        // Placing the snake at 3100 passes the checkpoint at 3000; B06 expects respawns near it.
        Assert.Equal(new Vector2(3000, 760), spawns.GetMarqueurSpawn().GetPosition());
        Assert.True(game.Posted(2, "Play_Checkpoint"));
        // Passing that point also advances the sound markers from 0 to 1.
        Assert.Equal(1, sounds.GetIndex());
    }

    [Fact]
    public void B04_TriggerBitesAPivotInReachAndReleases()
    {
        game.Place(4316, 760);
        // Axis 4 is the left trigger; the bite must take within 5 s.
        game.Trigger(4, true);
        game.Until(() => Left.GetAttache(), 5);
        game.Do(() =>
        {
            Assert.IsType<Pivot>(Left.GetCol());
            // The first joint on the head's body is taken to be the bite, and its second body must
            // be the pivot that was reported.
            Joint bite = Left.GetStruct().JointList.Joint;
            Assert.Same(Left.GetCol(), bite.BodyB);
            Assert.True(Vector2.Distance(Left.GetStruct().Position, Left.GetCol().Position) < 1f);
        });
        Assert.True(game.Posted(4, "pivot") && (game.Posted(4, "jawL") || game.Posted(4, "jawL_boost")));
        game.Trigger(4, false);
        game.Until(() => !Left.GetAttache(), 5);
        // After release, no joint from the head may still lead to that pivot.
        game.Do(() => Assert.DoesNotContain(Left.GetCol(), Joints(Left.GetStruct()).Select(j => j.BodyB)));
        Assert.True(game.Posted(4, "pivotStop"));
        // With no pivot in reach, the right trigger closes the jaw and pushes the head.
        game.Seconds(1);
        Assert.False(game.Do(() => Right.GetAttachable()));
        game.Trigger(5, true);
        game.Frames(2);
        Assert.True(game.Posted(3, "jawR_boost"));
        game.Trigger(5, false);
    }

    [Fact]
    public void B05_BallsRollAndMasksGoFarRight()
    {
        Assert.True(game.Posted(2, "Play_Rock"));
        // The first mask is taken from the level's mask list and must start out in the world.
        Boule mask = game.Do(() => Get<ArrayList>(Level, "_masqueManager").Cast<Boule>().First());
        Assert.Contains(mask, game.Do(() => game.Bodies.ToList()));
        // Shifting the mask 71 units (4544 pixels) to the right is expected to take it out of the
        // world within three frames.
        game.Do(() => mask.Position += new Vector2(71, 0));
        game.Frames(3);
        Assert.DoesNotContain(mask, game.Do(() => game.Bodies.ToList()));
    }

    [Fact]
    public void B06_DeathRespawnsAtTheLastCheckpointAndBackRespawns()
    {
        // The snake should die within 5 s of being placed here, and be alive again within another
        // 5 s.
        game.Place(5896, 1100);
        game.Until(() => game.Snake.IsDead(), 5);
        Assert.True(game.Posted(2, "Play_Death"));
        game.Until(() => !game.Snake.IsDead(), 5);
        // The range 2900 to 3300 brackets the checkpoint at 3000 reached in B03.
        Assert.InRange(game.Centre.X, 2900, 3300);
        game.Place(4800, 760);
        // Button 4 (Back) from 4800 must also bring the snake back to that checkpoint.
        game.Button(4, true);
        game.Frames(3);
        game.Button(4, false);
        game.Frames(3);
        Assert.InRange(game.Centre.X, 2900, 3300);
    }

    [Fact]
    public void B07_CameraFollowsWithinBoundsWithParallax()
    {
        Camera2D camera = game.Screen.Camera;
        game.Place(4000, 760);
        game.Seconds(1);
        game.Do(() =>
        {
            // After Jump2Target, the camera's x must match the tracked body's x in pixels within
            // 0.1.
            camera.Jump2Target();
            Vector2 tracked = ConvertUnits.ToDisplayUnits(camera.TrackingBody.Position);
            Assert.Equal(tracked.X, camera.Position.X, 0.1);
            // A parallax factor of 1 gives the plain view.
            Assert.Equal(camera.View, camera.GetView(Vector2.One));
            Vector2 back = Vector2.Transform(Vector2.Zero, camera.GetView(new Vector2(0.5f, 0.5f)));
            // With factor 0.5, the world origin lands at 640 - X * 0.5 * Zoom to one decimal
            // place. For example, X 4000 at zoom 1 puts it at -1360.
            Assert.Equal(640 - camera.Position.X * 0.5f * camera.Zoom, back.X, 1);
            // Zooming keeps the camera's position at the centre of the screen.
            camera.Zoom = 0.5f;
            // At zoom 0.5, the camera position must still map to (640, 360), the centre of the
            // 1280 × 720 screen.
            Assert.Equal(new Vector2(640, 360), Vector2.Transform(camera.Position, camera.View));
            camera.Zoom = 1f;
        });
        game.Place(300, 760);
        game.Seconds(1);
        game.Do(() => Assert.Equal(640f, camera.Position.X, 1)); // level 1's left bound
    }

    [Fact]
    public void B08_TitleCinematicPastX9200()
    {
        var title = Get<AnimationTitre>(Level, "_animationTitre");
        Camera2D camera = game.Screen.Camera;
        // Placed past x 9200, the title animation must start within 5 s and take control from the
        // player.
        game.Place(9300, 1360);
        game.Until(() => title.AnimationStarted(), 5);
        Assert.False(game.Do(() => game.Snake.CanMove()));
        Assert.True(game.SwitchSet(2, "SubZone", "Three"));
        // After 5 s, the cinematic should have zoomed out below 0.8.
        game.Seconds(5);
        Assert.True(game.Do(() => camera.Zoom) < 0.8f);
        Color[] frame = game.Do(game.Capture);
        // The index is row * 1280 + column: row 10 and row 650, both at column 10, are near the
        // top and bottom edges.
        Assert.Equal(new Color(128, 128, 128), frame[10 * 1280 + 10]); // letterbox bars
        Assert.Equal(new Color(128, 128, 128), frame[650 * 1280 + 10]);
        // When the animation ends, control and zoom 1 come back, and the Zone switch is set to
        // Jungle.
        game.Until(() => title.AnimationFinished(), 20);
        Assert.True(game.Do(() => game.Snake.CanMove()));
        Assert.Equal(1f, game.Do(() => camera.Zoom));
        Assert.True(game.SwitchSet(2, "Zone", "Jungle"));
    }

    [Fact]
    public void C01_LevelEndMovesTheSnakeToLevel2()
    {
        Camera2D camera = game.Screen.Camera;
        game.Place(15400, 1360);
        // Waits up to 15 s until the snake is past 17000 and the level's fade has stopped.
        game.Until(() => game.Centre.X > 17000 && Get<object>(Level, "fadeState").ToString() == "STOP", 15);
        Assert.InRange(game.Centre.X, 17800, 18300);
        // Worked: 17154 * 0.375 = 6432.75, plus 640 gives a minimum camera x of 7072.75.
        game.Do(() => Assert.Equal((17154 + 0) * 0.375f + 640, camera.MinPosition.X, 1));
    }

    [Fact]
    public void C02_CollectibleIsTakenWithScore()
    {
        // The leftmost collectible is the one nearest the place used next.
        Collectible first = game.Do(() => game.Bodies.OfType<Collectible>().OrderBy(c => c.Position.X).First());
        game.Place(19118, 760);
        // Taking the collectible removes it from the world within 5 s.
        game.Until(() => !game.Bodies.Contains(first), 5);
        Assert.True(game.Posted(2, "Play_Collectible"));
        Assert.True(game.Do(() => Left.Score + Right.Score) > 0);
        // A pickup touched by the right half of the body scores once, for the right head.
        Collectible next = game.Do(() => game.Bodies.OfType<Collectible>().OrderBy(c => c.Position.X).First());
        (int left, int right) = game.Do(() => (Left.Score, Right.Score));
        // The pickup is put onto the segment four places past the centre index.
        game.Do(() => next.Position = game.Snake.Getseg(game.Snake.Geticentre() + 4).Position);
        game.Until(() => !game.Bodies.Contains(next), 5);
        // The left score stays the same and the right score goes up by exactly one.
        Assert.Equal((left, right + 1), game.Do(() => (Left.Score, Right.Score)));
    }

    [Fact]
    public void C03_TotemOnTheButtonOpensTheTrap()
    {
        // The trap platform's body must be static until the button is pressed.
        var platform = Get<Body>(Get<PlateformeActivable>(Level, "_plateformeActivable"), "_corps");
        Totem totem = game.Do(() => Get<ArrayList>(Get<TotemManager>(Level, "_totemmanager"), "_TotemList").Cast<Totem>().First());
        Assert.Equal(BodyType.Static, game.Do(() => platform.BodyType));
        game.Do(() =>
        {
            Body activator = Get<Body>(totem, "_bodyActivateur");
            // (20654, 864) pixels becomes about (322.7, 13.5) units. The small velocity points
            // downward, since y grows downward.
            activator.Position = new Vector2(20654, 864) / 64;
            activator.LinearVelocity = new Vector2(0, 0.1f);
        });
        // The trap counts as open once its body turns dynamic, within 5 s.
        game.Until(() => platform.BodyType == BodyType.Dynamic, 5);
        Assert.True(game.Posted(2, "buttonPress") && game.Posted(2, "plateformOpen"));
    }

    [Fact]
    public void C04_HeldSliderTravelsAndReturns()
    {
        Slider slider = game.Do(() => Get<ArrayList>(Get<SliderManager>(Level, "_sliderManager"), "_sliderArray").Cast<Slider>().First());
        Vector2 start = game.Do(() => slider.GetPosition());
        game.Place(22370, 760);
        game.Trigger(4, true);
        // Waits until the left head holds this slider's own body, not some other pivot.
        game.Until(() => Left.GetAttache() && Left.GetCol() == slider.GetBody(), 5);
        game.Seconds(1);
        Assert.True(game.Posted(2, "Play_Slider"));
        // Held for one second, the slider must climb more than one unit above where it started.
        Assert.True(game.Do(() => slider.GetPosition().Y) < start.Y - 1);
        game.Trigger(4, false);
        // Let go, it must come back within half a unit of its start within 10 s.
        game.Until(() => Vector2.Distance(slider.GetPosition(), start) < 0.5f, 10);
        // A leg along one axis, added as the level adds sliders: the held pivot travels it and stops at its end.
        (Slider flat, Vector2 from) = game.Do(() =>
        {
            var manager = Get<SliderManager>(Level, "_sliderManager");
            var s = new Slider(game.Screen.World, 1, 1, game.Snake, Get<WwiseSharp.WwiseSharpGameObject>(Level, "_GOenv"));
            Vector2 at = Left.GetBouche().Position;
            s.SetPositionPivot(at);
            manager.AddSlider(s);
            // Both positions of the leg are given right after AddSlider, so they go with this new
            // slider: the mouth's position and a point 2 units to the right.
            manager.AddPositionToSlider(at, 600);
            manager.AddPositionToSlider(at + new Vector2(2, 0), 600);
            return (s, at);
        });
        game.Trigger(4, true);
        game.Until(() => Left.GetAttache() && Left.GetCol() == flat.GetBody(), 5);
        // Exact equality: the held pivot must reach the leg's end exactly, and ten frames later it
        // must still be there.
        game.Until(() => flat.GetPosition() == from + new Vector2(2, 0), 5);
        game.Frames(10);
        Assert.Equal(from + new Vector2(2, 0), game.Do(() => flat.GetPosition()));
        game.Trigger(4, false);
    }

    [Fact]
    public void C05_TirablePulledByItsSidePivotWithItsWeight()
    {
        // Picks the pivot object nearest x 24487 / 64, about 382.6 units.
        PivotObjet pivot = game.Do(() => game.Bodies.OfType<PivotObjet>().OrderBy(p => Math.Abs(p.Position.X - 24487 / 64f)).First());
        game.Do(() =>
        {
            // Exactly one plain Body must be jointed to this pivot. Its UserData must equal that
            // body's mass plus twice the pivot's mass, to three decimal places.
            Body body = game.Bodies.Single(b => b.GetType() == typeof(Body) && Joints(b).Any(j => j.BodyB == pivot));
            Assert.Equal(body.Mass + 2 * pivot.Mass, (float)pivot.UserData, 3);
            Assert.Equal(0, pivot.GetSide());
        });
        game.Place(23900, 760);
        // Crawls up to the tirable, as a player does, until the right head's mouth reaches its left pivot.
        for (int i = 0; i < 20 && !game.Do(() => Right.GetAttachable() && Right.GetCol() == pivot); i++)
        {
            game.Axis(i % 2 * 2, 1);
            game.Seconds(0.6);
            game.Axis(i % 2 * 2, 0);
        }
        game.Trigger(5, true);
        game.Until(() => Right.GetAttache() && Right.GetCol() == pivot, 5);
        float x = game.Do(() => pivot.Position.X);
        // Axis 2 at -1 pushes the right stick left for 2 s; the pivot's x must then have dropped
        // by more than 0.1.
        game.Axis(2, -1); // the left head is behind the left pivot: the right head pulls it left
        game.Seconds(2);
        float moved = x - game.Do(() => pivot.Position.X);
        Assert.True(moved > 0.1f, "moved " + moved);
        game.Axis(2, 0);
        game.Trigger(5, false);
    }

    [Fact]
    public void D01_WheelsCarryTheirPivotsAround()
    {
        game.Place(25754, 760);
        // Placed at 25754, the snake is carried past 34000. The wait lasts until the fade has
        // stopped, up to 15 s.
        game.Until(() => game.Centre.X > 34000 && Get<object>(Level, "fadeState").ToString() == "STOP", 15);
        // Collects every Pivot jointed to a wheel body, with its position; the two wheels must
        // carry 12 in all.
        List<(Pivot pivot, Vector2 at)> before = game.Do(() => game.Bodies.OfType<CorpsRoue>()
            .SelectMany(w => Joints(w)).Select(j => j.BodyB).OfType<Pivot>().Select(p => (p, p.Position)).ToList());
        Assert.Equal(12, before.Count);
        game.Seconds(1);
        // After one second, each of these pivots must have moved more than 0.1 units.
        game.Do(() => Assert.All(before, b => Assert.True(Vector2.Distance(b.pivot.Position, b.at) > 0.1f)));
        Assert.True(game.Registered(10, "Roue10") && game.Registered(11, "Roue11"));
    }

    [Fact]
    public void D02_SoundMarkersSwitchZones()
    {
        // Each Place waits one second, so the snake passes every sound marker on the way.
        foreach (float x in new[] { 36800f, 40200f, 43400f })
            game.Place(x, 760);
        Assert.True(game.SwitchSet(2, "Zone", "Temple"));
        Assert.True(game.Posted(2, "Play_Wheel") && game.Posted(2, "Stop_Wheel"));
        Assert.True(game.SwitchSet(2, "Zone", "Nuit"));
        var sounds = Get<MarqueurSonManager>(Level, "_marqueurSonManager");
        // Index 6 matches the six sound markers counted in A01: all have been passed.
        Assert.Equal(6, sounds.GetIndex());
        game.Do(() => sounds.NextMarqueur()); // past the last marker
        Assert.False(sounds.HasMarqueurSonAvailable());
    }

    [Fact]
    public void E01_PauseWithPOrStart()
    {
        var screen = game.Screen;
        // P toggles the screen's pause flag.
        game.Press(Keys.P);
        Assert.True(Get<bool>(screen, "pause"));
        Vector2 at = game.Do(() => Left.Position);
        game.Axis(0, -1);
        game.Seconds(0.5);
        // While paused, a full left-stick push for half a second must leave the head where it was.
        Assert.Equal(at, game.Do(() => Left.Position));
        game.Axis(0, 0);
        // Button 6 (Start) ends the pause.
        game.Button(6, true);
        game.Frames(3);
        game.Button(6, false);
        game.Frames(3);
        Assert.False(Get<bool>(screen, "pause"));
    }

    /// <summary>Keeps the strongest upward force a body is given in a world step.</summary>
    private sealed class ForceProbe(Body body) : nkast.Aether.Physics2D.Controllers.Controller
    {
        /// <summary>
        /// Largest lift seen so far, as the negated y force, since up is negative y.
        /// </summary>
        public float Lift;

        /// <summary>
        /// Reads the Aether body wrapped in the Farseer body's field B, then that body's private
        /// _force field.
        /// </summary>
        public override void Update(float dt) =>
            Lift = Math.Max(Lift, -GameFixture.Get<Vector2>(GameFixture.Get<nkast.Aether.Physics2D.Dynamics.Body>(body, "B"), "_force").Y);
    }

    /// <summary>
    /// Walks the body's list of joint edges, giving each joint attached to it.
    /// </summary>
    private static IEnumerable<Joint> Joints(Body body)
    {
        for (JointEdge e = body.JointList; e != null; e = e.Next)
            yield return e.Joint;
    }
}
