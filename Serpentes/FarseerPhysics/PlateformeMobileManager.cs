/*
 * Holds the level's moving platforms and updates them all each frame. Final positions are handed
 * out in the order the platforms were added. _index starts at 0, so the first
 * AddPositionFinalToPlateforme call goes to the first platform, the second call to the second, and
 * so on.
 */
using System.Collections;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    class PlateformeMobileManager
    {
        private ArrayList _plateformeMobileArray;
        private int _index;

        public PlateformeMobileManager()
        {
            _plateformeMobileArray = new ArrayList();

        }

        /// <summary>
        /// Updates all the mobilePlateforms that are in the ArrayList
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            foreach (PlateformeMobile m in _plateformeMobileArray)
            {
                m.Update(gameTime);
            }
        }

        /// <summary>
        /// Add the mobile plateform to the ArrayList
        /// </summary>
        /// <param name="m"></param>
        public void AddPlateformeMobile(PlateformeMobile m)
        {
            _plateformeMobileArray.Add(m);
        }

        /// <summary>
        /// Sets the final position of one of the element in the _plateformeArray
        /// </summary>
        /// <param name="positionFinale"></param>
        public void AddPositionFinalToPlateforme(Vector2 positionFinale)
        {
            ((PlateformeMobile)_plateformeMobileArray[_index]).SetPositionFinal(positionFinale);
            // Advancing after each assignment is what pairs the nth final position with the nth
            // platform, so a platform must be added before its position.
            _index++;
        }
    }
}
