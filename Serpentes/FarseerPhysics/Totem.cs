/*
 * Builds a pushable totem from a dynamic box, two pivots jointed to its sides and a sensor circle
 * below it, and turns its horizontal speed into the "totemSpeed" Wwise parameter. Collision and
 * Separation keep ColSol, a count of solid contacts, and Update, called each frame, combines it
 * with the velocity to decide whether the totem is sliding against something.
 */
using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using WwiseSharp;

namespace FarseerPhysics
{
    class Totem
    {
        private Pivot pLeft;
        private Pivot pRight;
        private Body _bodyActivateur;
        private Body corps;
        private float _width;
        World _world;
        WwiseSharpGameObject _GOenv;

        int ColSol;

        public Totem(World world, float width, float height, Vector2 position, WwiseSharpGameObject GOenv)
        {
            _width = width;
            _world = world;
            _GOenv = GOenv;

            // The move sound is posted once at creation; from then on only totemSpeed is changed.
            _GOenv.PostEvent("totemMove");

            corps = new Body(world);
            _bodyActivateur = new Body(_world);
            
            FixtureFactory.AttachRectangle(width * 1/2, height, 1, new Vector2(0, 0), corps);
            corps.BodyType = BodyType.Dynamic;
            corps.Position = position;

            // The fixture's "test" user data is what Bouton looks for, so this circle is what
            // presses buttons.
            FixtureFactory.AttachCircle(0.5f, 1, _bodyActivateur, "test");
            _bodyActivateur.BodyType = BodyType.Dynamic;


            //joint supplementaire pivots et bougent ensemble, si l'un bouge l'autre suit 
            pLeft = new PivotObjet(world, 0.5f, 0);
            pRight = new PivotObjet(world, 0.5f, 1);

            // The pivots are offset unevenly: with width 10 the left sits 3.16 left of centre and
            // the right 5.26 right of it.
            pLeft.Position = new Vector2(corps.Position.X - (_width*0.6f) / 1.9f, corps.Position.Y);
            pRight.Position = new Vector2(corps.Position.X + ((_width)/ 1.9f), corps.Position.Y);
            _bodyActivateur.Position = new Vector2(corps.Position.X, corps.Position.Y + height / 2f);

            pLeft.IsStatic = false;
            pRight.IsStatic = false;
            _bodyActivateur.IsStatic = false;
            _bodyActivateur.IsSensor = true;

            JointFactory.CreateRevoluteJoint(world, corps, pLeft, new Vector2(0, 0));
            JointFactory.CreateRevoluteJoint(world, corps, pRight, new Vector2(0, 0));
            JointFactory.CreateRevoluteJoint(world, corps, _bodyActivateur, new Vector2(0, 0));

            //masse des jointures + corps = masse ensemble pour pousser les caisses
            pLeft.UserData = corps.Mass + pLeft.Mass + pRight.Mass;
            pRight.UserData = corps.Mass + pLeft.Mass + pRight.Mass;

            corps.OnCollision += Collision;
            corps.OnSeparation += Separation;
        }

        public bool Collision(Fixture a, Fixture b, FarseerPhysics.Dynamics.Contacts.Contact c)
        {
            // Only the first fixture of each body is checked; contacts with sensors or any Pivot,
            // including the totem's own, are not counted.
            if (!a.Body.FixtureList.First().IsSensor && !b.Body.FixtureList.First().IsSensor && !(a.Body is Pivot) && !(b.Body is Pivot))
            {
                ColSol++;
                
            }
            
            return true;
        }

        public Body GetBody()
        {
            return corps;
        }

        public void Separation(Fixture a, Fixture b)
        {
            if (!a.Body.FixtureList.First().IsSensor && !b.Body.FixtureList.First().IsSensor && !(a.Body is Pivot) && !(b.Body is Pivot))
            {
                ColSol--;
                // Zero means no solid contact is left, so the parameter drops at once instead of
                // waiting for Update.
                if (ColSol <= 0)
                {
                    _GOenv.SetRTPCValue("totemSpeed", 0f);
                }
            }
        }

        public void Update()
        {
            // Below 0.7 units/s or with nothing touched the parameter is 0; otherwise it is 30
            // times the speed, e.g. 2 gives 60.
            if (Math.Abs(corps.LinearVelocity.X) < 0.7 || ColSol <= 0)
            {
                _GOenv.SetRTPCValue("totemSpeed", 0f);
            }
            else
            {
                _GOenv.SetRTPCValue("totemSpeed", Math.Abs(corps.LinearVelocity.X) * 30);
            }
            
        }
    }
}
