/*
 * A grab point for the snake's jaws: a sensor body with a circle fixture of radius 2, which also
 * stores a distance value returned by GetDist.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

/// <summary>
/// Represents a pivot, used to stick an object to the snake's pliers
/// </summary>
public class Pivot : Body
{
    private float dist;
    public Pivot(World _world, float d) : base(_world, d)
    {
        FixtureFactory.AttachCircle(2.0f, 1f, this);
        this.dist = d;
        this.IsSensor = true;
    }
    public float GetDist()
    {
        return this.dist;
    }
}
