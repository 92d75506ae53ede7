// Stand-in for the Farseer Physics 3 API (Factories), handing every computation on to Aether.Physics2D.
using System.Collections.Generic;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using AC = nkast.Aether.Physics2D.Common;
using AJ = nkast.Aether.Physics2D.Dynamics.Joints;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateRectangle(World world, float width, float height, float density)
        {
            Body body = new Body(world);
            FixtureFactory.AttachRectangle(width, height, density, Vector2.Zero, body);
            return body;
        }

        public static Body CreateCircle(World world, float radius, float density)
        {
            Body body = new Body(world);
            FixtureFactory.AttachCircle(radius, density, body);
            return body;
        }

        public static Body CreateCompoundPolygon(World world, List<Vertices> list, float density)
        {
            Body body = new Body(world);
            body.B.CreateCompoundPolygon(list.ConvertAll(v => (AC.Vertices)v), density);
            return body;
        }
    }

    public static class FixtureFactory
    {
        public static Fixture AttachCircle(float radius, float density, Body body, object userData = null)
            => new Fixture(body.B.CreateCircle(radius, density)) { UserData = userData };

        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body)
            => new Fixture(body.B.CreateRectangle(width, height, density, offset));
    }

    public static class JointFactory
    {
        // The anchor is in bodyB's local frame, as in Farseer.
        public static Joint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
            => Add(world, new AJ.RevoluteJoint(bodyA.B, bodyB.B, bodyA.B.GetLocalPoint(bodyB.B.GetWorldPoint(anchor)), anchor));

        // Aether has no fixed joints: the body is pinned to a static anchor body at the world point.
        public static Joint CreateFixedRevoluteJoint(World world, Body body, Vector2 bodyAnchor, Vector2 worldAnchor)
            => Add(world, new AJ.RevoluteJoint(body.B, world.W.CreateBody(worldAnchor), bodyAnchor, Vector2.Zero));

        private static Joint Add(World world, AJ.Joint joint)
        {
            world.W.Add(joint);
            // This stub gives every joint back as a plain Joint, unlike Farseer, whose factories
            // return a RevoluteJoint or FixedRevoluteJoint with its motor and limit settings.
            return new Joint(joint);
        }
    }
}
