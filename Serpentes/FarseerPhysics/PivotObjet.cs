/*
 * A Pivot that also records which side of its object it sits on: Tirable passes 0 for the left and
 * 1 for the right, and GetSide returns the value unchanged.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    public class PivotObjet : Pivot
    {
        private float dist;
        private int _side;
        /// <summary>
        /// Define a Pivot. Side is used to define if it's a left or a right pivot
        /// </summary>
        /// <param name="_world"></param>
        /// <param name="d">distance pivot</param>
        /// <param name="side">0 or 1</param>
        public PivotObjet(World _world, float d, int side) : base(_world, d)
        {
            // The side is not checked, so any int is stored as given.
            _side = side;
        }
        /// <summary>
        /// Return side
        /// </summary>
        /// <returns></returns>
        public int GetSide()
        {
            return _side;
        }
    }
}
