/*
 * Moves a kinematic pivot along a list of waypoints while a snake head holds it, and back toward
 * the first waypoint once released. AddPosition builds the path, and Update, called each frame,
 * checks both heads for a hold on this pivot, then steers it toward the waypoint at
 * _indexPosition. Each leg's direction is captured once, and arrival is detected by reaching or
 * passing the target on both axes, after which the pivot snaps there, stops, and the index moves
 * forward when held or back when released. Separation ends the hold and posts the stop sound that
 * pairs with the start sound posted on hooking.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using WwiseSharp;

namespace FarseerPhysics
{
    class Slider
    {
        /// <summary>
        /// Waypoints as Point objects in path order; at least one must be added before Update,
        /// since every frame reads the entry at _indexPosition.
        /// </summary>
        ArrayList _positionToReach;
        /// <summary>
        /// Index of the current target waypoint, kept between 0 and Count - 1 by NextPosition and
        /// PreviousPosition.
        /// </summary>
        int _indexPosition;
        Pivot p;
        /// <summary>
        /// The initializer applies only to _deltaYCalculated; _iHooked and _deltaXCalculated start
        /// false. The Calculated flags mark whether this leg's offset has been captured.
        /// </summary>
        Boolean _iHooked, _deltaXCalculated, _deltaYCalculated = true;
        /// <summary>
        /// Offset from the pivot to the target, taken once at the start of a leg; their signs pick
        /// which arrival test runs.
        /// </summary>
        float _deltaX, _deltaY;
        World _world;
        Serpent _serpent;
        /// <summary>
        /// Unit direction of the current leg, left unchanged when the offset is zero.
        /// </summary>
        Vector2 _delta;
        /// <summary>
        /// Speed factor of the current leg, set only by NextPosition or PreviousPosition; it starts
        /// at 0, so the pivot does not move before the first step.
        /// </summary>
        float _vitesse;
        WwiseSharpGameObject _g;

        public Slider(World world, float width, float height, Serpent serpent, WwiseSharpGameObject go)
        {
            _g = go;
            _world = world;
            _serpent = serpent;
            _positionToReach = new ArrayList();
            p = new Pivot(world, 0.5f);
            p.BodyType = FarseerPhysics.Dynamics.BodyType.Kinematic;
            p.SleepingAllowed = false;
            p.UserData = "slider";

            // Release is caught from this event, while a hold is detected by polling the heads in
            // Update.
            p.OnSeparation += Separation;
        }

        public void Update(GameTime gameTime)
        {
            // A hold counts only when the head's contact is p itself, not just any body tagged
            // "slider", and the head reports it is attached.
            if (_serpent.GetTeteG().GetCol() != null)
            {
                if (_serpent.GetTeteG().GetCol().UserData == "slider" && _serpent.GetTeteG().GetAttache() && _serpent.GetTeteG().GetCol() == p)
                {
                    // Once per hold: advance the target one waypoint, start the slider sound and
                    // force the offset to be recaptured toward the new target.
                    if (!_iHooked)
                    {
                        NextPosition();
                        _iHooked = true;
                        _g.PostEvent("Play_Slider");
                        _deltaXCalculated = false;
                        _deltaYCalculated = false;
                    }
                }
            }
            // Same check for the other head; _iHooked keeps the second head from advancing the
            // target again.
            if (_serpent.GetTeteD().GetCol() != null)
            {
                if (_serpent.GetTeteD().GetCol().UserData == "slider" && _serpent.GetTeteD().GetAttache() && _serpent.GetTeteD().GetCol() == p)
                {
                    if (!_iHooked)
                    {
                        NextPosition();
                        _iHooked = true;
                        _g.PostEvent("Play_Slider");
                        _deltaXCalculated = false;
                        _deltaYCalculated = false;

                    }
                }
            }
            if (_iHooked)
            {
                // Captured once per leg, so later frames keep the original direction and signs
                // while the pivot moves.
                if (!_deltaXCalculated)
                {
                    _deltaXCalculated = true;
                    _deltaX = GetCurrentPosition().X - p.Position.X;
                }
                if (!_deltaYCalculated)
                {
                    _deltaYCalculated = true;
                    _deltaY = GetCurrentPosition().Y - p.Position.Y;
                }
                // Only a zero offset, such as at the last waypoint, skips normalization and keeps
                // the previous _delta.
                if (_deltaXCalculated == true && _deltaYCalculated == true && (_deltaX != 0 || _deltaY != 0))
                {
                    _delta = new Vector2(_deltaX, _deltaY);
                    _delta.Normalize();
                }
                // The signs of the captured offset pick one of four quadrants; a zero component
                // falls in the non-positive branch.
                if(_deltaX > 0 )
                {
                    if (_deltaY > 0)
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            // Velocity scales with frame time: at 60 frames per second (about
                            // 0.0167 s) a speed factor of 600 gives roughly 10 units per second.
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        // Arrival means reaching or passing the target on both axes in the travel
                        // direction; the pivot is snapped onto it and stopped to drop the overshoot
                        // and the next waypoint becomes the target.
                        if (p.Position.X >= GetCurrentPosition().X && p.Position.Y >= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            // At the last waypoint NextPosition returns false and the index stays,
                            // so the next leg has a zero offset and the pivot rests there.
                            NextPosition();
                        }
                    }
                    else
                    {
                        // Positive X, non-positive Y offset: same driving step, with arrival once
                        // X is past and Y is below the target.
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds  * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X >= GetCurrentPosition().X && p.Position.Y <= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            NextPosition();

                        }
                    }
                }
                else
                {
                    // Non-positive X, positive Y offset: arrival needs X below and Y above the
                    // target.
                    if (_deltaY>0)
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X <= GetCurrentPosition().X && p.Position.Y >= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            NextPosition();
                        }
                    }
                    else
                    {
                        // Both offsets non-positive: arrival needs the pivot below the target on
                        // both axes.
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X <= GetCurrentPosition().X && p.Position.Y <= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            NextPosition();
                        }
                    }
                }
            }
            else
            {
                // Released: the same steering runs, but each arrival steps back, walking the pivot
                // toward waypoint 0, where PreviousPosition returns false and it stops.
                if (!_deltaXCalculated)
                {
                    _deltaXCalculated = true;
                    _deltaX = GetCurrentPosition().X - p.Position.X;
                }
                if (!_deltaYCalculated)
                {
                    _deltaYCalculated = true;
                    _deltaY = GetCurrentPosition().Y - p.Position.Y;
                }
                if (_deltaXCalculated == true && _deltaYCalculated == true && (_deltaX != 0 || _deltaY != 0))
                {
                    _delta = new Vector2(_deltaX, _deltaY);
                    _delta.Normalize();
                }
                if (_deltaX > 0)
                {
                    if (_deltaY > 0)
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X >= GetCurrentPosition().X && p.Position.Y >= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            // Arrival while released picks the previous waypoint instead of the
                            // next.
                            PreviousPosition();
                        }
                    }
                    else
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X >= GetCurrentPosition().X && p.Position.Y <= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            PreviousPosition();
                        }
                    }
                }
                else
                {
                    if (_deltaY > 0)
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X <= GetCurrentPosition().X && p.Position.Y >= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            PreviousPosition();
                        }
                    }
                    else
                    {
                        if (p.Position != GetCurrentPosition())
                        {
                            p.LinearVelocity = _delta * (float)gameTime.ElapsedGameTime.TotalSeconds * _vitesse;
                        }
                        else
                        {
                            p.LinearVelocity = Vector2.Zero;
                        }
                        if (p.Position.X <= GetCurrentPosition().X && p.Position.Y <= GetCurrentPosition().Y)
                        {
                            p.Position = GetCurrentPosition();
                            p.LinearVelocity = Vector2.Zero;
                            _deltaXCalculated = false;
                            _deltaYCalculated = false;
                            PreviousPosition();

                        }
                    }
                }
            }
        }

        public void SetPositionPivot(Vector2 position)
        {
            p.Position = position;
        }

        /// <summary>
        /// Waypoints are visited in the order added; a point's speed factor drives the forward leg
        /// that leaves it.
        /// </summary>
        public void AddPosition(Vector2 position, float vitesse)
        {
            _positionToReach.Add(new Point(position, vitesse));
        }

        /// <summary>
        /// Reads the speed from the waypoint being left, then advances: from index 0, point 0's
        /// speed drives the leg to point 1. At the last index it returns false and changes nothing.
        /// </summary>
        public bool NextPosition()
        {
            if ((_indexPosition + 1) < _positionToReach.Count)
            {
                _vitesse = ((Point)_positionToReach[_indexPosition]).GetVitesse();
                _indexPosition += 1;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors NextPosition: from index 2, point 2's speed drives the leg back to point 1; at
        /// index 0 it returns false.
        /// </summary>
        public bool PreviousPosition()
        {
            if (_indexPosition -1 > -1)
            {
                _vitesse = ((Point)_positionToReach[_indexPosition]).GetVitesse();
                _indexPosition -= 1;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when no waypoint was added.
        /// </summary>
        public Vector2 GetCurrentPosition()
        {
            return ((Point)_positionToReach[_indexPosition]).GetPosition();
        }

        public bool Collision(Fixture a, Fixture b, FarseerPhysics.Dynamics.Contacts.Contact c)
        {
            return true;
        }

        /// <summary>
        /// Runs when any body leaves p; while held, a body tagged as a head ends the hold, moves the
        /// target back one waypoint, stops the sound and forces a new offset, so the released
        /// branch returns the pivot.
        /// </summary>
        public void Separation(Fixture a, Fixture b)
        {
            if (_iHooked && (b.Body.UserData == "iteteG" || b.Body.UserData == "iteteD"))
            {
                PreviousPosition();
                _iHooked = false;
                _g.PostEvent("Stop_Slider");
                _deltaXCalculated = false;
                _deltaYCalculated = false;
            }
        }

        public Vector2 GetPosition()
        {
            return p.Position;
        }

        public Body GetBody()
        {
            return p;
        }
    }
}
