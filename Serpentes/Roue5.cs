/*
 * Builds a spinning obstacle in the Farseer world: a wheel body pinned at its centre so it can
 * only turn, with five small pivot bodies jointed to it at evenly spaced points on its rim. The
 * constructor does all the setup, including registering a Wwise game object. Update must then be
 * called each frame to keep the wheel turning, and GetBody exposes the hub body to other code.
 */
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Factories;
using FarseerPhysics;
using WwiseSharp;

public class Roue5
{
    private CorpsRoue corps;
    private float rayon;
    private float rotation;
    WwiseSharpGameObject GOroue;
    /// <summary>
    /// Crée une roue constituée de 5 rayons
    /// </summary>
    /// 
    /// <param name="w">Monde physique</param>
    /// <param name="r">Rayon de la roue</param>
    /// <param name="ro">Vitesse de rotation</param>
    /// <param name="p">Position dans le monde</param>
    /// <param name="goLeft">Sens de la rotation, horaire ou non</param>
    /// <param name="e">engine de Wwise</param>
    /// <param name="i">id de la gameobject dans Wwise</param>
    public Roue5(World w, float r, float ro, Vector2 p, bool goLeft, WwiseSharpEngine e, uint i)
    {
        GOroue = e.RegisterGameObject(i, "Roue" + i);

        rayon = r;
        rotation = ro;
        corps = new CorpsRoue(w, rayon,1.0f); // corps physique
        corps.Position = p;
        // As a sensor the hub reports overlaps but does not physically collide.
        corps.IsSensor = true;
        // goLeft only flips the sign of the starting angular velocity; its size is always
        // rotation.
        if (goLeft)
        {
            corps.AngularVelocity = -rotation;
        }
        else
        {
            corps.AngularVelocity = rotation;
        }
      
        // Pins the hub's local origin to world point p, so contacts cannot move it, only turn it.
        JointFactory.CreateFixedRevoluteJoint(w, corps, new Vector2(0, 0), p); // on la fixe au centre

        // The step is 2π/5 (72°), and spoke k sits at angle k·step; with rayon 2, spoke 1 lands at
        // p + (0.618, 1.902).
        double angle = MathHelper.TwoPi / 5; // on calcul le pas

        float posX = rayon * (float)Math.Cos(0); // on met rayon * cos(angle) pour tourner autour de la circonférence.
        float posY = rayon * (float)Math.Sin(0);

        Pivot p1 = new Pivot(w, 0.2f); // on crée un pivot non fixe
        p1.IsStatic = false;
        p1.Position = p + new Vector2(posX, posY);
        // The revolute joint carries the pivot around with the hub while leaving it free to turn
        // on itself.
        JointFactory.CreateRevoluteJoint(w, corps, p1, new Vector2(0, 0));

        posX = rayon * (float)Math.Cos(angle);
        posY = rayon * (float)Math.Sin(angle);

        Pivot p2 = new Pivot(w, 0.2f);
        p2.IsStatic = false;
        p2.Position = p + new Vector2(posX, posY);
        JointFactory.CreateRevoluteJoint(w, corps, p2, new Vector2(0, 0));

        posX = rayon * (float)Math.Cos(2 * angle);
        posY = rayon * (float)Math.Sin(2 * angle);

        Pivot p3 = new Pivot(w, 0.2f);
        p3.IsStatic = false;
        p3.Position = p + new Vector2(posX, posY);
        JointFactory.CreateRevoluteJoint(w, corps, p3, new Vector2(0, 0));

        posX = rayon * (float)Math.Cos(3 * angle);
        posY = rayon * (float)Math.Sin(3 * angle);

        Pivot p4 = new Pivot(w, 0.2f);
        p4.IsStatic = false;
        p4.Position = p + new Vector2(posX, posY);
        JointFactory.CreateRevoluteJoint(w, corps, p4, new Vector2(0, 0));

        posX = rayon * (float)Math.Cos(4 * angle);
        posY = rayon * (float)Math.Sin(4 * angle);

        Pivot p5 = new Pivot(w, 0.2f);
        p5.IsStatic = false;
        p5.Position = p + new Vector2(posX, posY);
        JointFactory.CreateRevoluteJoint(w, corps, p5, new Vector2(0, 0));
    }

    public void Update()
    {

        // The impulse is added on every call, so the spin lasts only while Update keeps being
        // called.
        corps.ApplyAngularImpulse(rotation); // updates the rotation of the wheel

    }

    public Body GetBody()
    {
        return corps;
    }
}
