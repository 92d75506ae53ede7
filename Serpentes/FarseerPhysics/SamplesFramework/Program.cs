/*
 * Entry point that creates the game, runs its loop until it exits, and then disposes it through
 * the using block.
 */
namespace FarseerPhysics.SamplesFramework
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (FarseerPhysicsGame game = new FarseerPhysicsGame())
            {
                game.Run();
            }
        }
    }
}
