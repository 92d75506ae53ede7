namespace FarseerPhysics
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    internal class Credits
    {
        /// <summary>
        /// Ce constructeur test et ne sert à rien.
        /// </summary>
        public Credits()
        {
        }
    }
}
