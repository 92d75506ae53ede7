/*
 * Holds one texture path's loading state. That state is the texture once Loader sets it, the
 * smallest x it was requested at (which orders the load queue), and the GameObjects waiting for
 * the image to build their bodies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics
{
    public class TextureCache
    {
        #region Properties
        public Texture2D Texture { get; internal set; }
        public bool IsLoaded { get { return Texture != null; } }
        #endregion

        #region Private
        internal readonly string texturePath;
        private readonly Loader loader;

        internal int count;
        /// <summary>
        /// Negative infinity by default, so an entry made without a position sorts first.
        /// </summary>
        internal float x = float.NegativeInfinity;

        internal List<GameObject> bodyToCreate;
        #endregion

        #region Constructor TextureCache
        internal TextureCache(string texturePath, Loader loader)
        {
            Texture = null;
            this.texturePath = texturePath;
            this.loader = loader;
        }

        internal TextureCache(string texturePath, Loader loader, Vector2 position)
        {
            Texture = null;
            this.texturePath = texturePath;
            this.loader = loader;

            x = position.X;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the body at once if the texture is present; otherwise it waits until Loader loads
        /// the texture and drains this list.
        /// </summary>
        internal void AddBodyToCreate(GameObject go)
        {
            if (IsLoaded)
            {
                go.CreateBody(Texture);
            }
            else
            {
                if (bodyToCreate == null)
                {
                    bodyToCreate = new List<GameObject>();
                }
                bodyToCreate.Add(go);
            }
        }

        /// <summary>
        /// Only ever lowers x, and returns true on a change so Loader re-sorts. Example: from 800,
        /// a position of 300 gives 300 and true, while 900 leaves 800 and returns false.
        /// </summary>
        internal bool UpdatePosition(Vector2 position)
        {
            if (x > position.X)
            {
                x = position.X;
                return true;
            }
            return false;
        }
        #endregion
    }
}
