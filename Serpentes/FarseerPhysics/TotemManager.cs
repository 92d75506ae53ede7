/*
 * Keeps Totems in an untyped ArrayList and updates each one, in the order added, on every call to
 * Update. Add accepts only Totem, so the cast in the loop always succeeds. The GameTime argument
 * is not passed on to the totems.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Factories;

namespace FarseerPhysics
{
    class TotemManager
    {
        private ArrayList _TotemList;

        public TotemManager()
        {
            _TotemList = new ArrayList();

        }

        public void Add(Totem t)
        {
            _TotemList.Add(t);
        }

        public void Update(GameTime gt)
        {
            foreach (Totem t in _TotemList)
            {
                t.Update();
            }

        }
    }
}
