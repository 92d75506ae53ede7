/*
 * Creates a circular kinematic body that spins at a fixed rate from creation on, since kinematic
 * bodies are not moved by forces or collisions; nothing outside the constructor reads or changes
 * it.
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
    class Roue
    {
        private Body _body;
        public Roue(World world,float radius, Vector2 position, bool goLeft)
        {
            _body = new Body(world);
            FixtureFactory.AttachCircle(radius, 1.0f, _body);
            _body.Position = position;
            _body.BodyType = BodyType.Kinematic;
            // goLeft gives -1 rad/s and otherwise +1 rad/s, so only the sign differs.
            if (goLeft)
            {
                _body.AngularVelocity = -1.0f;
            }
            else
            {
                _body.AngularVelocity = 1.0f;
            }
        }
    }
}
