/*
 * A one-shot title cinematic for the snake's entry into a region. Update stops camera tracking
 * when the snake nears the area. When the snake crosses the trigger it freezes the snake and plays
 * the title. It then drives a timeline that zooms and pans the camera, advances the title
 * animation, and restores the camera and Wwise switches. At 18 s it gives control back. Draw reads
 * the same elapsed time to slide in letterbox bars, draw the title in world space and overlay a
 * fade. Update must run each frame for the timer to advance.
 */
using System;
using FarseerPhysics.Dynamics;
using FarseerPhysics.SamplesFramework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using WwiseSharp;

namespace FarseerPhysics
{
    internal class AnimationTitre
    {
        private Vector2 _positionCamera;
        private Vector2 _positionCinematique;
        /// <summary>
        /// Started and finished are separate flags, so the sequence can only ever run once.
        /// </summary>
        private bool _animationStarted = false;
        /// <summary>
        /// Seconds since the trigger; it stays 0 before the start and stops growing once finished.
        /// </summary>
        private float _animationTime = 0f;
        private bool _animationFinished = false;

        private TextureCache _bande;
        private Animation _titre;
        private TextureCache _fondu;
        private WwiseSharpGameObject GOenv;

        private Vector2 _positionTitre;

        public AnimationTitre(Loader loader, Vector2 position , WwiseSharpGameObject goenv)
        {
            GOenv = goenv;

            _positionCamera = position;
            _positionTitre = new Vector2(4000 , -400f);

            _bande = loader.GetPrioritaryCache("Bande");
            _fondu = loader.GetPrioritaryCache("Fondu");

            _titre = new Animation();

            _titre.Initialize("titre_in_game_01", loader, 2f, false, new Vector2(Single.NegativeInfinity,0));

        }

        public void Update(GameTime gameTime , Serpent serpent , Camera2D camera)
        {
            // The timer advances before the trigger check below, so the frame that starts the
            // sequence adds no time.
            if(_animationStarted == true && _animationFinished == false)
            {
                _animationTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (_animationTime < 10f)
                {
                    // The camera zooms out by 1/20 per second, which is 0.5 over the first 10 s.
                    camera.Zoom -= (float)gameTime.ElapsedGameTime.TotalSeconds* (1f / 20);
                    // The pan is (1.7, -1.0) per second of elapsed time, about (17, -10) in total
                    // over the 10 s.
                    camera.MoveCamera(new Vector2((float)gameTime.ElapsedGameTime.TotalSeconds * 1.7f, -(float)gameTime.ElapsedGameTime.TotalSeconds * 1.0f));
                }
                else if (_animationTime > 10.3)
                    _titre.Update(gameTime);
                
                // From 16 s the camera snaps back to following the snake at zoom 1, in step with
                // the fade drawn in Draw.
                if (_animationTime > 16f)
                {
                    _titre.Update(gameTime);
                    camera.EnablePositionTracking=true;
                    camera.Zoom = 1;
                }

                 // At 18 s control is restored and the audio switches move to the Jungle / One
                 // zone, which ends the timeline.
                 if (_animationTime > 18.0f)
                 {

                     serpent.CanMoveOrNot(true);
                     _animationFinished = true;
                     GOenv.SetSwitch("Zone", "Jungle");
                     GOenv.SetSwitch("SubZone", "One");
                 }
            }

            // The sequence starts only after the snake passes X 9200 and Y 1200. Tracking was
            // already turned off by the wider check below.
            if (serpent.GetCenterPosition().X > 9200 && serpent.GetCenterPosition().Y > 1200 && !_animationStarted)
            {
                _animationStarted = true;
                serpent.CanMoveOrNot(false);
                _titre.PlayAnimation();
                GOenv.SetSwitch("SubZone", "Three");
            }

            // This check is wider than the trigger above, since Y only has to be above 0. Tracking
            // therefore freezes as the snake approaches, and the camera stays put for the zoom and
            // pan.
            if (serpent.GetCenterPosition().X > 9200 && serpent.GetCenterPosition().Y > 0 && !_animationStarted)
            {
                camera.EnablePositionTracking=false;
            }
        }

        /// <summary>
        /// The bars and fade use Begin() with no matrix, so they sit in screen space. The title
        /// uses the camera view, so it sits in the world.
        /// </summary>
        public void Draw(GameTime gameTime ,SpriteBatch spritebatch, Camera2D camera)
        {
            // During the first 4 s the bars slide 20 px per second. At t = 4 the lower one is at
            // 720 - 80 = 640 and the upper one at -80 + 80 = 0, the fixed positions used
            // afterwards. Before the start the time is 0, so they are drawn at 720 and -80.
            if (this._animationTime < 4)
            {
                if (_titre.IsDrawable == true)
                {
                    spritebatch.Begin(SpriteSortMode.Texture, null, null, null, null, null, camera.GetView(new Vector2(1, 1)));
                    spritebatch.Draw(_titre.GetTexture(), this._positionTitre, null, Color.White, 0f, _titre.GetOrigin(), 1, SpriteEffects.None, 1f);
                    spritebatch.End();
                }

                if (_bande.IsLoaded == true)
                {
                    spritebatch.Begin();
                        spritebatch.Draw(_bande.Texture, new Vector2(0, 720 - _animationTime*20), Color.White);
                        spritebatch.Draw(_bande.Texture, new Vector2(0, -80 + _animationTime * 20), Color.White);
                    spritebatch.End();
                }
            }
            else
            {
                if (_titre.IsDrawable == true)
                {
                	spritebatch.Begin(SpriteSortMode.Texture, null, null, null, null, null, camera.GetView(new Vector2(1, 1)));
                	spritebatch.Draw(_titre.GetTexture(), this._positionTitre, null, Color.White, 0f, _titre.GetOrigin(), 1, SpriteEffects.None, 1f);
                	spritebatch.End();
                }

                if(_bande.IsLoaded == true)
                {
                    spritebatch.Begin();
                        spritebatch.Draw(_bande.Texture, new Vector2(0, 640), Color.White);
                        spritebatch.Draw(_bande.Texture, new Vector2(0, 0), Color.White);
                    spritebatch.End();
                }
            }

            // The fade is drawn last, so from 16 s it covers the title and bars.
            if(_animationTime > 16f && _fondu.IsLoaded == true)
            {
                spritebatch.Begin();
                     spritebatch.Draw(_fondu.Texture, new Vector2(0, 0), Color.White);
                spritebatch.End();
            }
        }

        public bool AnimationFinished()
        {
            return this._animationFinished;
        }

        public void SetPositionTitre(Vector2 position)
        {
            this._positionTitre = position;
        }

        public void SetPositionCinematique(Vector2 position)
        {
            this._positionCinematique = position;
        }


        /// <summary>
        /// True only while the sequence is running, not before the trigger or after the 18 s mark.
        /// </summary>
        public bool AnimationStarted()
        {
            return _animationStarted && !_animationFinished;
        }
    }
}
