/*
 * A swinging trap platform: a static rectangle is hinged at its left edge to a small fixed anchor
 * body. It stays still until Activate turns it dynamic. It then falls around the hinge and a Wwise
 * sound event is posted on the given game object.
 */
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using WwiseSharp;

namespace FarseerPhysics
{
    internal class PlateformeActivable
    {

        private Body _corps;
        private WwiseSharpGameObject _GOenv;
        private Body _fixe;
        /// <summary>
        /// The anchor body sits at the platform's left edge; with width 4 at (10, 5) the anchor is
        /// at (8, 5).
        /// </summary>
        public PlateformeActivable(World world, float width, float height , Vector2 position, WwiseSharpGameObject GOenv)
        {
            _GOenv = GOenv;
            _corps = new Body(world);
            _fixe = new Body(world);

            //corps
            FixtureFactory.AttachRectangle(width, height, 1f, new Vector2(0f, 0f), _corps);
            _corps.BodyType = BodyType.Static;
            _corps.Position = position;

            //corps fixe
            FixtureFactory.AttachRectangle(1f, 1f, 1f, new Vector2(0f, 0f), _fixe);
            _fixe.BodyType = BodyType.Static;
            _fixe.Position = new Vector2(_corps.Position.X - (width/2), _corps.Position.Y);
            // The anchor is given in the platform's local frame, so (-width/2, 0) places the hinge
            // at its left edge, matching the anchor body.
            JointFactory.CreateRevoluteJoint(world, _fixe, _corps, new Vector2(-(width / 2),0 ));
        }

        /// <summary>
        /// Until this call both bodies are static, so the joint holds nothing; calling it again
        /// only reposts the event.
        /// </summary>
        public void Activate()
        {
            _corps.BodyType = BodyType.Dynamic;
            _GOenv.PostEvent("plateformOpen");
        }

        public Body GetBody()
        {
            return _corps;
        }
    }
}
