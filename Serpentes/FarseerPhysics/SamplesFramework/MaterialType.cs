/*
 * Names five material choices, valued 0 to 4 in declared order.
 */
namespace FarseerPhysics.SamplesFramework
{
    public enum MaterialType
    {
        Blank,
        Dots,
        Squares,
        Waves,
        Pavement
    }
}
