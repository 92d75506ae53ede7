/*
 * Builds a pickable physics object: a dynamic rectangular body with a grab pivot hinged on each
 * side. Both pivots are placed just outside the body, joined to it by revolute joints, and given
 * the total mass of all three bodies as UserData. A head that bites either pivot can then read the
 * weight it carries. GetBody returns only the central body, so callers reach the pivots only
 * through collisions.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using WwiseSharp;

namespace FarseerPhysics
{
    class Tirable
    {
        //Pivot used to stick the tirable to an object, et a pivot when a snake 
        //is eat it (left or right)
        Pivot pLeft;
        Pivot pRight;
        //Body of the tirable
        Body corps;
        //Widht of the tirable
        float _width;
        //World
        World _world;
        /// <summary>
        /// A tirable is an object with cylynder shape that tir the player. The snake can swallow this object
        /// It contains body with a revolute joint with two pivot. The snake bite pivot snap the tirable
        /// </summary>
        /// <param name="world"></param>
        /// <param name="width">The widht of the tirable</param>
        /// <param name="height">The height of the tirable</param>
        /// <param name="position">The position of the tirable</param>
        public Tirable(World world, float width, float height, Vector2 position)
        {
            _width = width;
            _world = world;
            //Body creation
            corps = new Body(world);
            // The box is only 60% of the width, so pivots set at ±width/1.9 sit just outside its
            // edges; for example, width 2 gives a box half-width of 0.6 and pivots at ±1.05.
            FarseerPhysics.Factories.FixtureFactory.AttachRectangle(width*0.6f, height, 1f, new Vector2(0f, 0f), corps);
            corps.BodyType = BodyType.Dynamic;
            corps.Position = position;

            //Pivot creation
            pLeft = new PivotObjet(world,0.5f,0);
            pRight = new PivotObjet(world, 0.5f, 1);

            //Placing pivots
            pLeft.Position = new Vector2(corps.Position.X - _width / 1.9f, corps.Position.Y);
            pRight.Position = new Vector2(corps.Position.X + _width / 1.9f, corps.Position.Y);

            //Pivots are not static
            pLeft.IsStatic = false;
            pRight.IsStatic = false;

            //Create joints between corps and pivots
            FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(world, corps, pLeft, new Vector2(0, 0));
            FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(world, corps, pRight, new Vector2(0, 0));

            //weight for the game rules
            pLeft.UserData = corps.Mass + pLeft.Mass + pRight.Mass;
            pRight.UserData = corps.Mass + pLeft.Mass + pRight.Mass;
        }
        /// <summary>
        /// Retrun the body of the tirable
        /// </summary>
        /// <returns></returns>
        public Body GetBody()
        {
            return corps;
        }
    }
}
