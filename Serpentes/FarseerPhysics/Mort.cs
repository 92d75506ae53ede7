/*
 * A body whose single rectangle fixture, centred on the body, is made a sensor; Serpent marks
 * itself dead on touching it.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    class Mort : Body
    {

	    public Mort(World world, float width, float height) : base(world)
	    {
		   FixtureFactory.AttachRectangle(width, height, 1f, new Vector2(0.0f, 0.0f), this);
		   IsSensor = true;
	    }

    }// End Mort
}// End namespace Farseer
