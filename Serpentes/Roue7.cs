/*
 * Builds a spinning trap wheel: a sensor body pinned to a world point and given a constant
 * starting angular velocity, with seven Pivot bodies spaced evenly around its rim. Each pivot is
 * hinged to the wheel, so a head that grabs one is carried around as the wheel turns. The
 * constructor also registers a Wwise game object for the wheel under its id. All behaviour comes
 * from the physics step; the class exposes only the wheel body.
 */
using System;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using WwiseSharp;

public class Roue7
{
    private FarseerPhysics.CorpsRoue corps;
    private float rayon;
    private float rotation;
    private WwiseSharpGameObject GOroue;

    /// <summary>
    /// Represents a wheel with 7 Pivots. (It's actually a rotation object, can be use as a trap)
    /// WwiseSharpEngine should be defines to allow sound to play
    /// </summary>
    /// <param name="w">World in which the wheel will be created</param>
    /// <param name="r">Radius of the Wheel</param>
    /// <param name="ro">Rotation speed of the wheel</param>
    /// <param name="p">Position of the wheel</param>
    /// <param name="goLeft">True if the wheel will rotate to the left</param>
    /// <param name="e">Moteur value with wich you can play sounds</param>
    /// <param name="i">ID of the Wheel</param>
    public Roue7(World w, float r, float ro, Vector2 p, bool goLeft, WwiseSharpEngine e, uint i)
    {
        // The game object gets id i and the name "Roue" followed by i; for example, i = 3 gives
        // "Roue3".
        GOroue = e.RegisterGameObject(i, "Roue" + i);
        rayon = r;
        rotation = ro;
        //Création du corp
        corps = new FarseerPhysics.CorpsRoue(w, rayon, 1.0f);
        corps.Position = p;
        // As a sensor, the wheel detects overlaps without pushing other bodies away.
        corps.IsSensor=true;

        //Define de good rotation direction of the wheel
        if (goLeft)
        {
            corps.AngularVelocity = -rotation;
        }
        else
        {
            corps.AngularVelocity = rotation;
        }
        
        //Create revolute join between the wheel and the world
        FarseerPhysics.Factories.JointFactory.CreateFixedRevoluteJoint(w, corps, new Vector2(0, 0), p);

        //Used to determine the the angle beetween the pivots
        double arc = (2 * Math.PI)/7;

        //Position of the pivot
        float x = rayon * (float)Math.Cos(0);
        float y = rayon * (float)Math.Sin(0);

        //Create the pivot
        Pivot p1 = new Pivot(w, 0.2f);
        p1.IsStatic = false;
        // The position must be set before the joint is made, because the joint records the current
        // offset between the two bodies.
        p1.Position = p + new Vector2(x, y);
        //Créate the revolute joint between the wheel and the pivot
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p1, new Vector2(0, 0));

        // For example, with rayon 5: 5·cos(0.898) ≈ 3.12 and 5·sin(0.898) ≈ 3.91.
        x = rayon * (float)Math.Cos(arc);
        y = rayon * (float)Math.Sin(arc);

        //Create the second pivot
        Pivot p2 = new Pivot(w, 0.2f);
        p2.IsStatic = false;
        p2.Position = p + new Vector2(x, y);
        //Créate the revolute joint between the wheel and the second pivot
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p2, new Vector2(0, 0));

        //Same as before..
        x = rayon * (float)Math.Cos(2 * arc);
        y = rayon * (float)Math.Sin(2 * arc);

        Pivot p3 = new Pivot(w, 0.2f);
        p3.IsStatic = false;
        p3.Position = p + new Vector2(x, y);
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p3, new Vector2(0, 0));

        x = rayon * (float)Math.Cos(3 * arc);
        y = rayon * (float)Math.Sin(3 * arc);

        Pivot p4 = new Pivot(w, 0.2f);
        p4.IsStatic = false;
        p4.Position = p + new Vector2(x, y);
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p4, new Vector2(0, 0));

        x = rayon * (float)Math.Cos(4 * arc);
        y = rayon * (float)Math.Sin(4 * arc);

        Pivot p5 = new Pivot(w, 0.2f);
        p5.IsStatic = false;
        p5.Position = p + new Vector2(x, y);
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p5, new Vector2(0, 0));

        x = rayon * (float)Math.Cos(5 * arc);
        y = rayon * (float)Math.Sin(5 * arc);

        Pivot p6 = new Pivot(w, 0.2f);
        p6.IsStatic = false;
        p6.Position = p + new Vector2(x, y);
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p6, new Vector2(0, 0));

        // The seventh pivot is at 6 × arc; one more step would return to angle 0, so the circle is
        // complete.
        x = rayon * (float)Math.Cos(6 * arc);
        y = rayon * (float)Math.Sin(6 * arc);

        Pivot p7 = new Pivot(w, 0.2f);
        p7.IsStatic = false;
        p7.Position = p + new Vector2(x, y);
        FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(w, corps, p7, new Vector2(0, 0));

    }
    /// <summary>
    /// Does nothing; the wheel's rotation comes from the physics world alone.
    /// </summary>
    public void Update()
    {

    }

    public Body GetBody()
    {
        return corps;
    }
}
