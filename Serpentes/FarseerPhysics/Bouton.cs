/*
 * Builds a pressure button from a static sensor rectangle and a dynamic sensor circle jointed to
 * it. When a fixture carrying the "test" user data touches the circle, the button activates the
 * linked platform, posts the press sound on the environment Wwise object and plays the attached
 * animation. SetGameObject must be called before the first such touch, because Collision calls
 * PlayAnimation on that object.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using WwiseSharp;

namespace FarseerPhysics
{
    class Bouton
    {
        private Body _corps;
        private Body _bodyActivateur;
        private PlateformeActivable _plateformeActivable;
        private GameObject _gameObject;
        private WwiseSharpGameObject _GOenv;

        //active la plaque si on touche le bouton
        public Bouton(World world, float width, float height, Vector2 position, PlateformeActivable plateformeActivable, WwiseSharpGameObject GOenv)
        {
            _corps = new Body(world);
            _bodyActivateur = new Body(world);
            _GOenv = GOenv;

            FixtureFactory.AttachRectangle(width, height, 1.0f, new Vector2(0, 0), _corps);
            _corps.BodyType = BodyType.Static;
            _corps.IsSensor = true;
            _corps.Position = position;
           
            _plateformeActivable = plateformeActivable;

            FixtureFactory.AttachCircle(2, 1, _bodyActivateur);
            _bodyActivateur.BodyType = BodyType.Dynamic;
            // The circle sits half the height from the rectangle's centre along Y, on the
            // rectangle's edge.
            _bodyActivateur.Position = new Vector2(_corps.Position.X, _corps.Position.Y - height / 2);
            JointFactory.CreateRevoluteJoint(world, _corps, _bodyActivateur, new Vector2(0, 0));

            _bodyActivateur.IsStatic = false;
            _bodyActivateur.IsSensor = true;
            _bodyActivateur.OnCollision += Collision;
        }

        public bool Collision(Fixture a, Fixture b, FarseerPhysics.Dynamics.Contacts.Contact c)
        {
            // The cast makes this a reference comparison against the interned "test" literal,
            // which is the user data Totem gives its activator fixture; it runs on every new
            // contact, so each touch activates and plays again.
            if (b.UserData == "test")
            {
                _plateformeActivable.Activate();

                _GOenv.PostEvent("buttonPress");

                _gameObject.PlayAnimation();
            }

            return true;
        }

        public Body GetBody()
        {
            return _corps;
        }

        public void SetGameObject(GameObject g)
        {
            _gameObject = g;
        }
    }
}
