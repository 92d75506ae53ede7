/*
 * A see-saw platform: a dynamic plank pinned at its centre to a static circle, so the plank can
 * tilt around the circle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Common;

public class Plateforme
{
    private Body rectangle;
    private Body rond;

    public Plateforme(World w , float hauteur , float largeur){
        // The plank is always 0.5 thick; largeur sets its length.
        this.rectangle = BodyFactory.CreateRectangle(w, largeur, 0.5f, 1f);

        this.rectangle.IsStatic = false; 

        // hauteur is the circle's diameter.
        this.rond = BodyFactory.CreateCircle(w, hauteur/2, 1f);

        this.rond.IsStatic = true;

        this.rond.Friction = 5f;

        JointFactory.CreateRevoluteJoint(w, this.rond, this.rectangle, new Vector2(0, 0));
        
    }

    /// <summary>
    /// Only the circle is moved; the joint, not this setter, pulls the plank after it during
    /// simulation.
    /// </summary>
    public Vector2 Position
    {
        get { return rond.Position; }
        set { rond.Position = value; }
    }
}
