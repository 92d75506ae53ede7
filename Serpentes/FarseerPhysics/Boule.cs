/*
 * Defines a dynamic rectangular ball that can be removed once it has moved 70 units right of a
 * recorded start point. On a collision between two non-sensor, non-pivot bodies, it posts a Wwise
 * rock impact whose strength comes from the difference in their speeds. SetPosition must be called
 * to record the start point before Update is used.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using WwiseSharp;

namespace FarseerPhysics
{
    class Boule : Body
    {
        /// <summary>
        /// Stays (0, 0) until SetPosition is called, so Update then measures against X = 0.
        /// </summary>
        private Vector2 _positionInit;
        private WwiseSharpGameObject _GOenv;
        /// <summary>
        /// Ball snake can eat
        /// </summary>
        /// <param name="world"></param>
        /// <param name="width">Width of the body</param>
        /// <param name="height">Height of the body</param>
        /// <param name="density">Density of the Body</param>
        /// <param name="GOenv">Value wwise</param>
        public Boule(World world,float width,float height,float density,WwiseSharpGameObject GOenv) : base(world)
        {
            FixtureFactory.AttachRectangle (width,height,density,new Vector2(0,0),this);
            BodyType = BodyType.Dynamic;
            this._GOenv = GOenv;
            // Each ball registers its own handler, so impact sounds come only from collisions that
            // involve a ball.
            OnCollision += Collision;
        }
        /// <summary>
        /// Permet de récupérer la position pour définir la distance de suppression
        /// </summary>
        /// <param name="position"></param>
        public void SetPosition(Vector2 position)
        {
            this._positionInit = position;
        }
        /// <summary>
        /// Supprime le corps si sa position dépasse la position choisie + un certain nombre
        /// </summary>
        public void Update()
        {
            // Only the X axis is checked; for example, a start X of 10 disposes the ball once X >
            // 80, while movement left or vertically never removes it.
            if (Position.X>this._positionInit.X+70.0f)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Collision dection when ball hit an entity
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool Collision(Fixture a,Fixture b,Contact c)
        {
            // Only each body's first fixture is tested for being a sensor; pivots are excluded
            // explicitly.
            if (!a.Body.FixtureList[0].IsSensor && !b.Body.FixtureList[0].IsSensor && !(a.Body is Pivot) && !(b.Body is Pivot))
            {
                // This is the difference between the two speeds, not their relative velocity; for
                // example, speeds 5 and 2 give 3, and impactStrength becomes 6.
                double diff = Math.Abs(Math.Sqrt(a.Body.LinearVelocity.X * a.Body.LinearVelocity.X + a.Body.LinearVelocity.Y * a.Body.LinearVelocity.Y) -
                        Math.Sqrt(b.Body.LinearVelocity.X * b.Body.LinearVelocity.X + b.Body.LinearVelocity.Y * b.Body.LinearVelocity.Y));
                // The handler is attached to this body, so fixture a normally belongs to it and
                // this exact comparison usually matches.
                if (this.LinearVelocity.Y == a.Body.LinearVelocity.Y || this.LinearVelocity.Y == b.Body.LinearVelocity.Y)
                {
                    _GOenv.SetRTPCValue("impactStrength",(float)diff * 2);
                    _GOenv.PostEvent("Play_Rock");
                }
            }
            // Returning true keeps every contact, so the collision is always resolved physically.
            return true;
        }

    }
}
