/*
 * Converts lengths between simulation units (metres of the physics world) and display units
 * (pixels before the camera's zoom), with one ratio that the game sets at start.
 */
using Microsoft.Xna.Framework;

namespace FarseerPhysics.SamplesFramework
{
    public static class ConvertUnits
    {
        private static float _displayUnitsToSimUnitsRatio = 100f;

        public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            _displayUnitsToSimUnitsRatio = displayUnitsPerSimUnit;
        }

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * _displayUnitsToSimUnitsRatio;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * _displayUnitsToSimUnitsRatio;
        }
    }
}
