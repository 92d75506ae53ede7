/*
 * Keeps one TextureCache per texture path and a queue of entries not yet loaded, ordered by the
 * smallest x position each was requested at. Callers register textures with GetCache, optionally
 * with a GameObject whose body needs the loaded image. They then call LoadBefore with the current
 * scrolling limit, or LoadAll, to load queued entries nearest first. The queue is re-sorted
 * lazily, only after a new entry or a lower position has cleared the sorted flag. Once an entry
 * loads, its pending GameObjects get their bodies built from that texture.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace FarseerPhysics
{
    public class Loader
    {
        #region Private
        /// <summary>
        /// Owns every texture loaded here, so disposing it in Unload also releases those textures.
        /// </summary>
        private readonly ContentManager contentManager;
        /// <summary>
        /// One entry per texture path, so repeated requests share the same texture and the same
        /// queue slot.
        /// </summary>
        private Dictionary<string, TextureCache> cache = new Dictionary<string, TextureCache>();
        /// <summary>
        /// Entries still to load; they are in ascending x order only after Sort has run.
        /// </summary>
        private Queue<TextureCache> work = new Queue<TextureCache>(1000);
        /// <summary>
        /// Cleared whenever the queue order may be stale, and checked before each load pass.
        /// </summary>
        private bool sorted;
        private Vector2 origin;
        #endregion

        #region Constructor Loader
        public Loader(ContentManager contentManager, Vector2 origin)
        {
            this.contentManager = contentManager;
            this.origin = origin;
        }

        public Loader(Game game, Vector2 origin)
            : this(new ContentManager(game.Services, @"Content"), origin)
        {
        }
        #endregion

        #region Methods Public
        public void Unload()
        {
            contentManager.Dispose();
        }

        /// <summary>
        /// Uses negative infinity as x, so the entry sorts ahead of everything and any LoadBefore
        /// call loads it first.
        /// </summary>
        public TextureCache GetPrioritaryCache(string texture)
        {
            return GetCache(texture, new Vector2(float.NegativeInfinity, 0), null);
        }

        public TextureCache GetPrioritaryCache(string texture, GameObject bodyToCreate)
        {
            return GetCache(texture, new Vector2(float.NegativeInfinity, 0), bodyToCreate);
        }


        public int WorkingCount
        {
            get
            {
                return work.Count;
            }
        }

        /// <summary>        
        /// <param name="texture">Pathname of the texture to load.</param>
        /// <param name="position">World position of where the texture will be drawn, expressed in pixels.</param>
        /// </summary>
        public TextureCache GetCache(string texture, Vector2 position)
        {
            return GetCache(texture, position, null);
        }

        /// <summary>        
        /// <param name="texture">Pathname of the texture to load.</param>
        /// <param name="position">World position of where the texture will be drawn, expressed in pixels.</param>
        /// <param name="bodyToCreate">Body to create using the graphic size after loading.</param>
        /// </summary>
        public TextureCache GetCache(string texture, Vector2 position, GameObject bodyToCreate)
        {
            // A new path is enqueued once. A known path only moves earlier when it is asked for at
            // a smaller x: requests at 800 and then 300 keep 300 and force a re-sort.
            TextureCache t = null;
            if (!cache.TryGetValue(texture, out t))
            {
                t = new TextureCache(texture, this, position);
                cache[texture] = t;
                work.Enqueue(t);
                sorted = false;
            }
            else
            {
                if (t.UpdatePosition(position))
                {
                    sorted = false;
                }
            }
            // A body attached to an entry that is already loaded is created at once inside
            // AddBodyToCreate.
            if (bodyToCreate != null)
            {
                t.AddBodyToCreate(bodyToCreate);
            }
            return t;
        }


        /// <summary>     
        /// Load textures that have an initial position at or below a maximal value.
        /// </summary>   
        public void LoadBefore(float xMax)
        {
            if (!sorted)
            {
                Sort();
            }
            // Example: with queued x values of 100, 500 and 900 and an xMax of 600, the first two
            // load and 900 stays queued.
            while (work.Count != 0 && work.Peek().x <= xMax)
            {
                // Stops early while the level is exiting; entries not yet loaded stay in the
                // queue.
                if (Level.Exiting) break;

                TextureCache tc = work.Dequeue();
                tc.Texture = contentManager.Load<Texture2D>(tc.texturePath);

                if (tc.bodyToCreate != null)
                {
                    for (int k = 0, len = tc.bodyToCreate.Count; k < len; k++)
                    {
                        tc.bodyToCreate[k].CreateBody(tc.Texture);
                    }
                    // Dropping the pending list means these bodies are never built twice; later
                    // requests take the IsLoaded path in AddBodyToCreate.
                    tc.bodyToCreate = null;
                }
            }
        }

        /// <summary>
        /// Works like LoadBefore with no position limit, and still stops if the level is exiting.
        /// </summary>
        public void LoadAll()
        {
            if (!sorted)
            {
                Sort();
            }
            while (work.Count != 0)
            {
                if (Level.Exiting) break;

                TextureCache tc = work.Dequeue();
                tc.Texture = contentManager.Load<Texture2D>(tc.texturePath);

                if (tc.bodyToCreate != null)
                {
                    for (int k = 0, len = tc.bodyToCreate.Count; k < len; k++)
                    {
                        tc.bodyToCreate[k].CreateBody(tc.Texture);
                    }
                    tc.bodyToCreate = null;
                }
            }
        }
        #endregion

        #region Private Method

        /// <summary>     
        /// Sort the queue by x ascending.
        /// </summary>
        private void Sort()
        {
            sorted = true;
            // OrderBy is stable, so entries that share an x keep their request order, and an
            // animation's frames load in sequence.
            work = new Queue<TextureCache>(work.OrderBy(tc => tc.x));
        }
        #endregion
    }
}
