// Starts the real game (FarseerPhysicsGame, its content and levels) on a thread of its own, as
// Program does, and runs test code on that thread between frames. Input goes in the way a
// player's does: SDL key events, and a virtual game controller made through SDL.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WwiseWrapper;
using Xunit;

namespace Serpentes.Tests;

public sealed class GameFixture : IDisposable
{
    private readonly ConcurrentQueue<(Func<bool> step, TaskCompletionSource done)> _incoming = new();
    private readonly Thread _thread;
    private IntPtr _joystick;

    public FarseerPhysicsGame Game { get; private set; }

    /// <summary>The first frame drawn once the game screen was added, while level 1 loads.</summary>
    public Color[] StartupFrame { get; private set; }

    public GameFixture()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        var created = new ManualResetEventSlim();
        _thread = new Thread(() =>
        {
            Game = new FarseerPhysicsGame();
            Game.Components.Add(new Driver(this, Game));
            created.Set();
            Game.Run();
        });
        _thread.Start();
        created.Wait();
        Until(() => Screen != null);
        StartupFrame = Do(Capture);
        Until(() => Level != null && Level.IsReady, 120);
        PlayOpening();
    }

    /// <summary>Frames of the explicative image seen before each press, and whether play began.</summary>
    public List<int> ImageFrames { get; } = new();
    public bool CenterHeldBeforeAltar { get; private set; }

    private void PlayOpening()
    {
        var interfaceManager = Get<InterfaceManager>(Screen, "_interfaceManager");
        var image = Get<Animation>(interfaceManager, "_explicativeImage");
        ImageFrames.Add(Do(() => Get<int>(image, "_currentTexture")));
        PlugController();
        Press(Keys.Enter);
        ImageFrames.Add(Do(() => Get<int>(image, "_currentTexture")));
        Button(0, true);
        Frames(3);
        Button(0, false);
        Until(() => interfaceManager.HasPassedTheExplicativeImage() && Snake.CanMove());
        // The altar: the snake's centre is held until both heads touch the altar's sensors.
        var altar = Get<AutelTuto>(Level, "_autelTuto");
        CenterHeldBeforeAltar = Do(() => Snake.GetListSeg()[Snake.GetListSeg().Count / 2].BodyType == BodyType.Static);
        Do(() =>
        {
            Snake.GetTeteG().Position = Get<Body>(altar, "_bodyLeft").Position;
            Snake.GetTeteD().Position = Get<Body>(altar, "_bodyRight").Position;
        });
        Until(() => Get<bool>(altar, "_autelFini"));
    }

    /// <summary>Moves the snake as the respawn code does (pixels) and lets it settle.</summary>
    public void Place(float x, float y)
    {
        Do(() => Snake.SetPosition(new Vector2(x, y) / 64));
        Seconds(1);
    }

    /// <summary>The snake's centre, in pixels.</summary>
    public Vector2 Centre => Do(() => Snake.GetCenterPosition());

    /// <summary>What the Wwise stand-in was told by the game's engine.</summary>
    internal unsafe WwiseEngineRecord Wwise =>
        WwiseEngineNativeWrapper.Engines[((WwiseEngine*)Pointer.Unbox(Get<object>(Get<WwiseSharp.WwiseSharpEngine>(Screen, "e"), "akengine")))->Id];

    internal bool Posted(uint gameObject, string name)
    {
        lock (WwiseEngineNativeWrapper.Engines)
            return Wwise.Events.Contains((gameObject, name));
    }

    /// <summary>Whether this switch was set to this value on the object at some time.</summary>
    internal bool SwitchSet(uint gameObject, string group, string value)
    {
        lock (WwiseEngineNativeWrapper.Engines)
            return Wwise.SwitchSettings.Contains((gameObject, group, value));
    }

    internal bool Registered(uint gameObject, string label)
    {
        lock (WwiseEngineNativeWrapper.Engines)
            return Wwise.GameObjects.GetValueOrDefault(gameObject) == label;
    }

    internal nkast.Aether.Physics2D.Dynamics.World AetherWorld => Get<nkast.Aether.Physics2D.Dynamics.World>(Screen.World, "W");

    internal IEnumerable<Body> Bodies => AetherWorld.BodyList.Select(b => b.Tag).OfType<Body>();

    internal SimpleDemo8 Screen => Get<SimpleDemo8>(Game, "simple8");
    internal FarseerPhysics.Level Level => Screen == null ? null : Get<FarseerPhysics.Level>(Screen, "level");
    internal Serpent Snake => Get<Serpent>(Screen, "spt");

    /// <summary>Reads a private field of the game's objects.</summary>
    internal static T Get<T>(object owner, string name)
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return (T)f.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    /// <summary>Runs the condition on the game thread once a frame until it holds.</summary>
    public void Until(Func<bool> condition, int timeoutSeconds = 30)
    {
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        _incoming.Enqueue((condition, done));
        if (!done.Task.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
            throw new TimeoutException("condition not met in " + timeoutSeconds + " s");
        done.Task.GetAwaiter().GetResult();
    }

    /// <summary>Draws a frame with the game's own Draw into a texture and returns its pixels.</summary>
    public Color[] Capture()
    {
        var device = Game.GraphicsDevice;
        using var target = new RenderTarget2D(device, 1280, 720);
        device.SetRenderTarget(target);
        typeof(Game).GetMethod("Draw", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Game, new object[] { new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 60.0)) });
        device.SetRenderTarget(null);
        var pixels = new Color[1280 * 720];
        target.GetData(pixels);
        return pixels;
    }

    public T Do<T>(Func<T> action)
    {
        if (Thread.CurrentThread == _thread)
            return action();
        T result = default;
        Until(() => { result = action(); return true; });
        return result;
    }

    public void Do(Action action) => Until(() => { action(); return true; });

    public void Frames(int count)
    {
        int left = count;
        Until(() => --left <= 0, 10 + count / 10);
    }

    public void Seconds(double seconds)
    {
        double left = seconds;
        Until(() => (left -= Driver.Elapsed) <= 0, (int)seconds + 30);
    }

    public void Key(Keys key, bool down) => Do(() => PushKey(key, down));

    public void Press(Keys key)
    {
        Key(key, true);
        Frames(3);
        Key(key, false);
        Frames(3);
    }

    /// <summary>Plugs a virtual game controller in, once; it becomes PlayerIndex.One.</summary>
    public void PlugController()
    {
        Do(() =>
        {
            if (_joystick == IntPtr.Zero)
                _joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        });
        Trigger(4, false);
        Trigger(5, false);
        Until(() => GamePad.GetState(PlayerIndex.One).IsConnected);
    }

    /// <summary>Axes: 0, 1 left stick, 2, 3 right stick (y down); values -1 to 1.</summary>
    public void Axis(int axis, float value) =>
        Do(() => SDL_JoystickSetVirtualAxis(_joystick, axis, (short)Math.Clamp(value * 32767, -32768, 32767)));

    /// <summary>Triggers: 4 left, 5 right; SDL reads a trigger's axis from -1 (released) to 1.</summary>
    public void Trigger(int axis, bool down) => Axis(axis, down ? 1 : -1);

    /// <summary>Buttons: 0 A, 1 B, 2 X, 3 Y, 4 Back, 6 Start.</summary>
    public void Button(int button, bool down) => Do(() => SDL_JoystickSetVirtualButton(_joystick, button, (byte)(down ? 1 : 0)));

    public void Dispose()
    {
        Do(() => Game.Exit());
        _thread.Join(TimeSpan.FromSeconds(20));
    }

    private static void PushKey(Keys key, bool down)
    {
        // SDL_KeyboardEvent: type, timestamp, windowID, state, repeat, 2 padding, then the keysym.
        byte[] e = new byte[56];
        BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(e, 0);
        e[12] = (byte)(down ? 1 : 0);
        int sym = key switch { Keys.Escape => 27, Keys.Enter => 13, _ => (int)key + 32 };
        BitConverter.GetBytes(sym).CopyTo(e, 20);
        unsafe
        {
            fixed (byte* p = e)
                SDL_PushEvent((IntPtr)p);
        }
    }

    private sealed class Driver : GameComponent
    {
        private readonly GameFixture _fixture;
        private readonly List<(Func<bool> step, TaskCompletionSource done)> _pending = new();
        public static double Elapsed;

        public Driver(GameFixture fixture, Game game) : base(game) => _fixture = fixture;

        public override void Update(GameTime gameTime)
        {
            Elapsed = gameTime.ElapsedGameTime.TotalSeconds;
            while (_fixture._incoming.TryDequeue(out var item))
                _pending.Add(item);
            for (int i = _pending.Count - 1; i >= 0; i--)
            {
                var (step, done) = _pending[i];
                try
                {
                    if (!step())
                        continue;
                    done.SetResult();
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
                _pending.RemoveAt(i);
            }
        }
    }

    private const string Sdl = "libSDL2-2.0.so.0";
    [DllImport(Sdl)] private static extern int SDL_PushEvent(IntPtr e);
    [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int index);
    [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
}

/// <summary>Runs a class's tests in the order of their names, as a playthrough goes.</summary>
public class ByName : Xunit.Sdk.ITestCaseOrderer
{
    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : Xunit.Abstractions.ITestCase =>
        testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
