/*
 * A static rectangular physics body used as level geometry. A single fixture of the given size and
 * density is attached, centred on the body origin, and the body is turned by the given rotation.
 */
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common.PolygonManipulation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WwiseSharp;

namespace FarseerPhysics
{
    class BlockLD : Body
    {
        // fixture is the collective name for shape, density, material, etc
        public BlockLD(World world, float width, float height, float density, float rotation)
            : base(world)
        {
            FixtureFactory.AttachRectangle(width, height, density, new Vector2(0, 0), this);
            this.BodyType = BodyType.Static;

            this.Rotation = rotation;
        }
        
    }
}
