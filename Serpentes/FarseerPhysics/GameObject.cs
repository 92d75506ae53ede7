/*
 * Wraps an Animation with a position, scale and rotation, and draws it either where its physics
 * body is or at its own stored position. A body can be built from a texture's outline. CreateBody
 * traces, centres, splits and scales convex polygons and then sets a flag. The next Update turns
 * those polygons into a compound body, using the TextureItem's density, static flag, rotation and
 * position, and then drops the TextureItem so the body is built only once. SetPosition also moves
 * the body when the object is physical.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Design;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Common;
using FarseerPhysics.Gleed;


namespace FarseerPhysics
{
    public class GameObject
    {
        private Vector2 _position;
        private Vector2 _Origin;
        private Vector2 _Scale;
        private Vector2 _offset;
        private float _rotation;
        private Animation _animation;
        private Body _body;
        private bool _isPhysical;
        private Vector2 _scrollSpeed;

        // Parameter to construct body from wysi editor
        private TextureItem textureItem;
        /// <summary>
        /// Read only by CreateBodyInWorld; it is null for objects built with the shorter
        /// constructor.
        /// </summary>
        private World world;
        /// <summary>
        /// Set by CreateBody and cleared by CreateBodyInWorld, so the body is created on the first
        /// Update after the shape is traced.
        /// </summary>
        private bool shouldAddBody;
        /// <summary>
        /// Convex pieces of the traced outline, already centred and scaled for the simulation.
        /// </summary>
        private List<Vertices> bodyPolygons;


        /// <summary>
        /// Passes a null TextureItem and World, while CreateBodyInWorld reads textureItem, so
        /// objects made here must not have CreateBody called on them before an Update.
        /// </summary>
        public GameObject(string nameAnimation, Vector2 position, Vector2 scale, float rotation, Loader loader, float timeAnimation, Body body, bool isPhysical, Vector2 scrollSpeed, bool islooped)
            : this(nameAnimation, position, scale, rotation, loader, timeAnimation, body, isPhysical, scrollSpeed, islooped, null, null)
        {
        }

        /// <summary>
        /// Cleared when the TextureItem is marked invisible; Draw then skips the sprite, while any
        /// body stays in the world.
        /// </summary>
        private bool draw = true;

        public GameObject(string nameAnimation, Vector2 position, Vector2 scale, float rotation, Loader loader, float timeAnimation, Body body, 
                          bool isPhysical, Vector2 scrollSpeed, bool islooped, TextureItem textureItem, World world)
        {
            _position = position;
            _Scale = scale;
            _rotation = rotation;
            _scrollSpeed = scrollSpeed;
            _body = body;
            _isPhysical = isPhysical;
            this.textureItem = textureItem;
            this.world = world;

            _offset = new Vector2(ConvertUnits.ToDisplayUnits(2), 2);

            _animation = new Animation();

            // The animation receives this object only when it is physical and has a world;
            // otherwise it gets null.
            _animation.Initialize(nameAnimation, loader, timeAnimation, islooped, position, (isPhysical && (world != null)) ? this : null);

            if (textureItem != null && !textureItem.isVisible)
                draw = false;


        }

        /// <summary>
        /// Takes an Animation that is already built and does not call Initialize on it, so the
        /// caller must prepare it.
        /// </summary>
        public GameObject(Animation animation, Vector2 position, Vector2 scale, float rotation, Body body, bool isPhysical, 
            Vector2 scrollSpeed, TextureItem textureItem, World world)
        {
            _position = position;
            _Scale = scale;
            _rotation = rotation;
            _scrollSpeed = scrollSpeed;
            _body = body;
            _isPhysical = isPhysical;
            this.textureItem = textureItem;
            this.world = world;

            _offset = new Vector2(ConvertUnits.ToDisplayUnits(2), 2);

            _animation = animation;

            if (textureItem != null && !textureItem.isVisible)
                draw = false;
        }

        public void CreateBody( Texture2D polygonTexture ) 
        {
            // Create an array to hold the data from the texture
            uint[] data = new uint[polygonTexture.Width * polygonTexture.Height];

            //Transfer the texture data to the array
            polygonTexture.GetData(data);

            //Find the vertices that makes up the outline of the shape in the texture

            Vertices textureVertices = PolygonTools.CreatePolygon(data, polygonTexture.Width, false);

            // Drops outline points lying within 4 texture pixels of their neighbour, which keeps
            // the later decomposition small.
            textureVertices = SimplifyTools.ReduceByDistance(textureVertices, 4f);

            // Moving the centroid to the origin makes the body rotate about the shape's centre,
            // which is the same point its Position refers to.
            Vector2 centroid = -textureVertices.GetCentroid();
            textureVertices.Translate(centroid);


            // The outline may be concave, so it is split into convex pieces, each becoming one
            // fixture of the compound body.
            bodyPolygons = FarseerPhysics.Common.Decomposition.BayazitDecomposer.ConvexPartition(textureVertices);

            //scale the vertices from graphics space to sim space
            Vector2 vertScale = new Vector2(_Scale.X / 64, _Scale.Y / 64);

            // Each piece is scaled by the object scale divided by 64. A scale of (128, 64) gives
            // (2, 1), so a vertex at (10, 10) moves to (20, 10).
            foreach (Vertices vertices in bodyPolygons)
            {
                vertices.Scale(ref vertScale);
            }

            // Call later when camera is initialized
            shouldAddBody = true;
        }

        private void CreateBodyInWorld()
        {
            // Builds one fixture per convex piece, all at the TextureItem's density.
            Body polygonBody = BodyFactory.CreateCompoundPolygon(world, bodyPolygons, textureItem.Density);

            // Set body type and transform
            if (textureItem.isStatic)
            {
                polygonBody.BodyType = BodyType.Static;
            }
            else
            {
                polygonBody.BodyType = BodyType.Dynamic;
            }

            polygonBody.Rotation = textureItem.Rotation;
            // The editor position is converted with Level.ToSimUnits, while the rotation is used
            // as stored.
            polygonBody.Position = Level.ToSimUnits(textureItem.Position);

            this._body = polygonBody;

            // So the body won't be added several multiple times
            textureItem = null;
            shouldAddBody = false;
        }

        public void Update(GameTime gametime)
        {
            // Runs at most once, because CreateBodyInWorld clears the flag.
            if (shouldAddBody)
                CreateBodyInWorld();

            _animation.Update(gametime);
        }

        public void Draw(SpriteBatch spriteBatch, Camera2D camera)
        {
            // Draw sprite, hide it if not used by textureItem
            if (_animation.IsDrawable && draw)
            {
                // A physical object follows its body, whose position is multiplied by 64 and by
                // 0.375. Otherwise the stored position is multiplied by 0.375. Both paths use the
                // scale times 0.38 and the animation's origin.
                if (_isPhysical && _body != null)
                    spriteBatch.Draw(_animation.GetTexture(), _body.Position * 64 * 0.375f, null, Color.White, _body.Rotation, _animation.GetOrigin(), _Scale * 0.38f, SpriteEffects.None, 1);
                else
                    spriteBatch.Draw(_animation.GetTexture(), _position * 0.375f, null, Color.White, _rotation, _animation.GetOrigin(), _Scale * 0.38f, SpriteEffects.None, 1);
            }
        }

        public Vector2 GetPositionCurrentFrame()
        {
            // Returns the stored position, which for a physical object changes only through
            // SetPosition and not as the body moves.
            return _position;
        }

        public void SetPosition(Vector2 position)
        {
            // When the object is physical and has a body, the body gets the position in
            // simulation units.
            _position = position;
            if (_isPhysical && _body != null)
                _body.Position = Level.ToSimUnits(position);
        }

        public float GetWidthAnimation()
        {
            return _animation.GetWidth();
        }

        public void PlayAnimation()
        {
            _animation.PlayAnimation();
        }
    }
}
