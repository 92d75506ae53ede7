/*
 * Adds one circle fixture of radius rayon to a new body in the given world, then makes the body
 * kinematic, so forces never move it and density has no effect on its motion.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Factories;


namespace FarseerPhysics
{
    class CorpsRoue : Body
    {
        public CorpsRoue(World world, float rayon, float density)
            : base(world)
        {
            FixtureFactory.AttachCircle(rayon, density, this);
            BodyType = BodyType.Kinematic;
        }
    }
}
