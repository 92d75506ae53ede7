/*
 * A static sensor rectangle that acts as a pickup. Bodies pass through it, and its collision
 * handler checks whether the touching body belongs to the Serpent. On a match, the Wwise event
 * Play_Collectible is posted, the score of the matching head rises by one, the linked GameObject
 * is removed from its manager layer, and the body is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using WwiseSharp;

namespace FarseerPhysics
{
    class Collectible : Body
    {
        private GameObjectManager _gameObjectManager;
        private int _layer;
        private GameObject _gameObject;
        /// <summary>
        /// The Serpent whose segments and heads are tested in Collision.
        /// </summary>
        private Serpent spt;
        /// <summary>
        /// The Wwise game object on which the pickup sound is posted.
        /// </summary>
        private WwiseSharpGameObject _g;

        public Collectible(World world, float width, float height, float density, GameObjectManager gameObjectManager, int layer, GameObject gameObject, Serpent s, 
                            WwiseSharpGameObject go)
            : base(world)
        {
            spt = s;
            // Create fixture
            FixtureFactory.AttachRectangle(width, height, density, new Vector2(0, 0), this);

            // Body type
            this.BodyType = BodyType.Static;

            // Disable collision. The player can move through sensor fixture
            this.IsSensor = true;

            // Used to remove object from objectManager
            _g = go;
            _layer = layer;
            _gameObject = gameObject;
            _gameObjectManager = gameObjectManager;

            // Collision event handler
            this.OnCollision += Collision;   
        }

        public bool Collision(Fixture a, Fixture b, Contact c)
        {
            // Takes the first Geticentre() segments, for example indices 0 to 4 when it returns 5.
            // GetRange throws if that number exceeds the segment count.
            List<Body> listbodyG = spt.GetListSeg().GetRange(0, spt.Geticentre()); //List of g's bodies
            List<Body> listbodyD = spt.GetListSeg().GetRange(spt.Geticentre(), spt.GetListSeg().Count - spt.Geticentre());//List of d's bodies

            // Remove if body is sphere touched by player

            if((listbodyG.Contains(b.Body)) || (b.Body == spt.GetTeteG().GetStruct()))	{ //If collision is with body G coupled to Totem G being the player then add score to Totem G and 
                                    //distroy the collectible
                _g.PostEvent("Play_Collectible");
                spt.GetTeteG().Score += 1;
				// The visual is removed from the manager, using the layer stored at construction,
				// before the body is disposed; the other contacts of the same step are then ignored.
				_gameObjectManager.RemoveGameObject(_gameObject, _layer);
				base.Dispose();
				this.OnCollision -= Collision;
			}
			
			if( (listbodyD.Contains(b.Body)) || (b.Body == spt.GetTeteD().GetStruct()) )	{ ////If collision is with body D coupled to Totem D being the player then add score to Totem D and 
                                        //distroy the collectible
                _g.PostEvent("Play_Collectible");
                spt.GetTeteD().Score += 1;
				_gameObjectManager.RemoveGameObject(_gameObject, _layer);
				base.Dispose();
				this.OnCollision -= Collision;
			}
			
			
            // Returning true keeps the contact enabled; as a sensor, the body produces no
            // collision response either way.
            return true;
        }
    }
}
