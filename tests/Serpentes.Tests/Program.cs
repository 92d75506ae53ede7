// Runs the game in a child process for the tests of how it ends (it ends with Environment.Exit):
// "escape" presses Escape once play has started.
using Microsoft.Xna.Framework.Input;

namespace Serpentes.Tests;

public static class Program
{
    public static int Main(string[] args)
    {
        var game = new GameFixture();
        if (args[0] == "escape")
            game.Press(Keys.Escape);
        Thread.Sleep(TimeSpan.FromSeconds(30));
        return 3;
    }
}
