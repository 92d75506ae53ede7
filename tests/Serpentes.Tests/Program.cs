// Runs the game in a child process for the tests of how it ends (it ends with Environment.Exit):
// "escape" presses Escape once play has started; "credits" crosses each level's end, as a player
// does, then reaches the credits and waits for them to end the game.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Serpentes.Tests;

public static class Program
{
    public static int Main(string[] args)
    {
        var game = new GameFixture();
        if (args[0] == "escape")
            game.Press(Keys.Escape);
        else
        {
            game.Until(() => GameFixture.Get<bool>(game.Level, "creditsLoaded"), 60);
            var ends = GameFixture.Get<Queue<Vector2>>(game.Level, "teleportPoints");
            while (game.Do(() => ends.Count) > 0)
            {
                Vector2 end = game.Do(() => ends.Peek());
                game.Place(end.X, end.Y);
                game.Until(() => GameFixture.Get<object>(game.Level, "fadeState").ToString() == "STOP", 40);
            }
            Vector2 credits = GameFixture.Get<Vector2>(game.Level, "creditsPosition");
            game.Place(credits.X - 100, 760);
            var names = GameFixture.Get<FarseerPhysics.GameObject>(game.Level, "credits");
            game.Until(() => names.GetPositionCurrentFrame().Y < credits.Y - 500, 20);
            Console.WriteLine("credits scrolling, camera at " + game.Do(() => game.Screen.Camera.Position));
        }
        Thread.Sleep(TimeSpan.FromSeconds(60));
        return 3;
    }
}
