using FarseerPhysics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WwiseSharp;
using WwiseWrapper;
using Xunit;

namespace Serpentes.Tests;

/// <summary>The game's libraries and helpers, on the running game's device and content.</summary>
[Collection("Game")]
public class LibraryTests(GameFixture game)
{
    [Fact]
    public void WwiseSharpTalksToTheEngine()
    {
        using var engine = new WwiseSharpEngine();
        // CreateEngine appends one record per engine, so the newest record is taken as the one
        // this WwiseSharpEngine just created.
        WwiseEngineRecord record = WwiseEngineNativeWrapper.Engines[^1];
        Assert.True(engine.Init());
        engine.SetBasePath("Sound");
        engine.SetLangSpecificDirName("English(US)/");
        engine.LoadBank("Init.bnk");
        WwiseSharpGameObject go = engine.RegisterGameObject(7, "Roue7");
        go.PostEvent("Play_Wheel");
        go.SetRTPCValue("impactStrength", 6f);
        go.SetSwitch("Zone", "Jungle");
        go.SetSinglePosition(new WwiseSharpSoundPosition { Xposition = 1, Zposition = 2 });
        engine.SetState("Game", "Play");
        engine.Update();
        // The path was given as "Sound", so this expects WwiseSharp to add the trailing slash
        // before handing it on.
        Assert.Equal("Sound/", record.BasePath);
        Assert.Equal("English(US)/", record.LanguageSpecificDir);
        // Banks is a set; comparing it with a one-item array checks that exactly this bank was
        // loaded.
        Assert.Equal(new[] { "Init.bnk" }, record.Banks);
        Assert.Equal("Roue7", record.GameObjects[7]);
        Assert.Contains((7u, "Play_Wheel"), record.Events);
        Assert.Equal(6f, record.Rtpcs[(7, "impactStrength")]);
        Assert.Equal("Jungle", record.Switches[(7, "Zone")]);
        Assert.Equal((1f, 0f, 2f), record.Positions[7]);
        Assert.Equal("Play", record.States["Game"]);
        engine.UnregisterGameObject(go);
        go.PostEvent("Stop_Wheel");
        Assert.DoesNotContain((7u, "Stop_Wheel"), record.Events);
        go.Dispose();
        go.Dispose(); // the label is freed once
        engine.Term();
        Assert.True(record.Terminated);
        engine.Dispose();
        Assert.True(record.Deleted);
        // Deleted is reset so that a second DeleteWwiseEngine call would show up by setting it
        // again.
        record.Deleted = false;
        engine.Dispose(); // the engine is deleted once
        Assert.False(record.Deleted);
    }

    [Fact]
    public void LineBatchDrawsLinesEdgesAndLoops()
    {
        // Runs on the game thread, which owns the graphics device.
        Color[] pixels = game.Do(() =>
        {
            GraphicsDevice device = game.Game.GraphicsDevice;
            using var target = new RenderTarget2D(device, 100, 100);
            using var lines = new LineBatch(device);
            // Drawing before Begin is expected to throw.
            Assert.Throws<InvalidOperationException>(() => lines.DrawLine(Vector2.Zero, Vector2.One));
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            // Maps x 0..100 left to right and y 0..100 top to bottom, so vertex coordinates are
            // target pixels; the .5 offsets put each line on a pixel centre.
            lines.Begin(Matrix.CreateOrthographicOffCenter(0, 100, 100, 0, 0, 1), Matrix.Identity);
            lines.DrawLine(new Vector2(10, 10.5f), new Vector2(90, 10.5f), Color.Red);
            lines.DrawLineShape(new EdgeShape(new Vector2(10, 30.5f), new Vector2(90, 30.5f)), Color.Lime);
            lines.DrawLineShape(new LoopShape(new Vertices(new[] { new Vector2(20.5f, 50.5f), new Vector2(80.5f, 50.5f), new Vector2(80.5f, 90.5f), new Vector2(20.5f, 90.5f) })), Color.Blue);
            lines.End();
            device.SetRenderTarget(null);
            var data = new Color[100 * 100];
            target.GetData(data);
            return data;
        });
        // The index is row * 100 + column. Here row 10, column 50 lies on the red line, which runs
        // from x 10 to 90 at y 10.5.
        Assert.Equal(Color.Red, pixels[10 * 100 + 50]);
        Assert.Equal(Color.Lime, pixels[30 * 100 + 50]);
        // Row 90 is the loop's bottom edge, at y 90.5.
        Assert.Equal(Color.Blue, pixels[90 * 100 + 50]);
        // Row 70, column 20 lies on the edge from (20.5, 90.5) back to (20.5, 50.5), which only
        // exists if the loop is drawn closed.
        Assert.Equal(Color.Blue, pixels[70 * 100 + 20]);
        // The inside of the loop stays black, so loops are drawn as outlines, not filled.
        Assert.Equal(Color.Black, pixels[70 * 100 + 50]);
    }

    [Fact]
    public void LoaderLoadsNearestFirstAndAnimationFramesInOrder()
    {
        game.Do(() =>
        {
            // With the loader's reference point at the origin, LoadBefore(600) should load only
            // caches placed before 600. "Fondu" at 300 qualifies, and "Bande" at 800 does not. "1"
            // was first asked for at 900, then at 100, and is expected to be loaded, so asking
            // again for the same name must move it to the nearer place.
            var loader = new Loader(new Microsoft.Xna.Framework.Content.ContentManager(game.Game.Services, "Content"), Vector2.Zero);
            TextureCache far = loader.GetCache("Bande", new Vector2(800, 0));
            TextureCache near = loader.GetCache("Fondu", new Vector2(300, 0));
            TextureCache moved = loader.GetCache("1", new Vector2(900, 0));
            loader.GetCache("1", new Vector2(100, 0));
            loader.LoadBefore(600);
            Assert.True(near.IsLoaded && moved.IsLoaded);
            Assert.False(far.IsLoaded);

            var animation = new Animation();
            animation.Initialize("marqueur_spawn", loader, 2f, false, new Vector2(700, 0), null, 3);
            var frames = GameFixture.Get<TextureCache[]>(animation, "_texture").Select(t => t.texturePath);
            // Expects four frame paths, _01 to _04, built in order; the "0" + i pattern only holds
            // for single-digit frame numbers.
            Assert.Equal(Enumerable.Range(1, 4).Select(i => "Animation\\marqueur_spawn\\marqueur_spawn_0" + i), frames);
            loader.LoadAll();
            Assert.True(animation.IsDrawable && far.IsLoaded);

            // A physical object's body is placed in simulation units.
            var body = new FarseerPhysics.Dynamics.Body(game.Screen.World);
            var decor = new GameObject("marqueur_spawn", Vector2.Zero, Vector2.One, 0f, loader, 2f, body, true, Vector2.One, false);
            decor.SetPosition(new Vector2(640, 128));
            // At 64 pixels per unit, (640, 128) pixels becomes (10, 2) in simulation units.
            Assert.Equal(new Vector2(10, 2), body.Position);
            body.Dispose();
        });
    }

    [Fact]
    public void MovingPlatformTravelsAtItsSpeed()
    {
        // A vertical platform whose end is above its start, added to the level's manager.
        var platform = game.Do(() =>
        {
            var manager = GameFixture.Get<PlateformeMobileManager>(game.Level, "_plateformeMobileManager");
            var p = new PlateformeMobile(game.Screen.World, 1, 0.2f, false) { Position = new Vector2(0, -100) };
            p.SetPositionInit();
            // The end position is passed with no platform argument, so it is given right after
            // this platform is added.
            manager.AddPlateformeMobile(p);
            manager.AddPositionFinalToPlateforme(new Vector2(0, -110));
            return p;
        });
        // Seconds counts game time from the Driver's frame times, so the platform has had about
        // one simulated second.
        game.Seconds(1);
        Assert.InRange(game.Do(() => -100 - platform.Position.Y), 0.8f, 1.2f); // 1 unit a second
    }
}
