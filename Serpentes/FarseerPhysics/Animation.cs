/*
 * Plays a frame sequence made from every file in one folder under Content\Animation, with frames
 * in sorted path order, all requested through Loader at one shared position. Initialize registers
 * the frames and splits the total duration evenly among them. Update advances frames only after
 * the last frame has loaded. A looped animation starts at once and cycles. A non-looped one waits
 * for PlayAnimation and then stops on its last frame, or, if given a startLoop, keeps cycling from
 * that frame on.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics
{
    public class Animation
    {
        private TextureCache[] _texture;

        private int _currentTexture;
        private float _timePerFrame;
        private float _timeInFrame;

        private int _textureCount;

        private bool _isLooped;
        private bool _canPlay;

        /// <summary>
        /// The first frame of the looping range; -1 means the animation holds its last frame.
        /// </summary>
        private int startLoop = -1;

        public Animation()
        {
            _currentTexture = 0;
            _textureCount = 0;
            _timePerFrame = 0.5f;
        }

        public void Initialize(string nameAnimation, Loader loader, float timeAnimation, bool islooped, Vector2 position)
        {
            Initialize(nameAnimation, loader, timeAnimation, islooped, position, null, -1);
        }

        public void Initialize(string nameAnimation, Loader loader, float timeAnimation, bool islooped, Vector2 position, GameObject bodyToCreate)
        {
            Initialize(nameAnimation, loader, timeAnimation, islooped, position, bodyToCreate, -1);
        }

        public void Initialize(string nameAnimation, Loader loader, float timeAnimation, bool islooped, Vector2 position, GameObject bodyToCreate, int startLoop)
        {
            _isLooped = islooped;
            // A looped animation cycles over all frames, so startLoop becomes 0.
            this.startLoop = islooped ? 0 : startLoop;
            if (_isLooped)
            {
                _canPlay = true;
            }
            else
            {
                _canPlay = false;
            }

            List<string> l = new List<string>();
            string[] allFilePath = Directory.GetFiles(Path.Combine("Content", "Animation", nameAnimation));
            foreach (string s in allFilePath)
            {
                l.Add(s);
            }
            l.Sort();
            allFilePath = l.ToArray();

            string[] toLoad = new string[allFilePath.Length];
            int i = 0;
            foreach (string s in allFilePath)
            {
                // Splits a path such as Content/Animation/name/file.ext, with either separator,
                // and keeps Animation\name\file, the asset name relative to the content root
                // without its extension. This requires nameAnimation to be a single folder name
                // with no dot.
                string[] split = s.Split('\\', '/', '.');

                toLoad[i] = split[1] + "\\" + split[2] + "\\" + split[3];

                i++;
            }

            _texture = new TextureCache[toLoad.Length];
            _textureCount = toLoad.Length;
            // Seconds per frame: a total of 1.2 over 6 frames gives 0.2.
            _timePerFrame = timeAnimation / _textureCount;
             // Only the first frame carries the body, so the body is built from that frame's size.
             // The folder must hold at least one file.
             _texture[0] = loader.GetCache(toLoad[0],position,bodyToCreate);
            
            for (int j = 1; j < toLoad.Length; j++)
            {
                _texture[j] = loader.GetCache(toLoad[j],position);
            }
        }

        public void Update(GameTime gametime)
        {
            // Waiting for the last frame keeps playback from reaching frames that cannot be drawn
            // yet.
            if (_canPlay && _texture[_texture.Length-1].IsLoaded)
            {
                _timeInFrame += (float)gametime.ElapsedGameTime.TotalSeconds;

                if (_timeInFrame > _timePerFrame)
                {
                    if (_isLooped)
                    {
                        // Wraps within the loop range: with 6 frames and a startLoop of 2, frames
                        // go 4, 5, 2, since (5-2+1)%4+2 = 2.
                        _currentTexture = (_currentTexture - startLoop +1 ) % (_textureCount - startLoop) + startLoop;
                    }
                    else if (_currentTexture < _textureCount - 1)
                    {
                        _currentTexture = _currentTexture + 1;
                    }
                    else
                    {
                        if (startLoop != -1)
                        {
                            _isLooped = true;
                            _currentTexture = startLoop;
                        }
                    }
                    // Resetting to zero drops any time left past the frame boundary.
                    _timeInFrame = 0;
                }
            }
        }

        public bool IsDrawable
        {
            get
            {
                return _texture[_currentTexture].IsLoaded;
            }
        }

        public Texture2D GetTexture()
        {
            return this._texture[_currentTexture].Texture;
        }

        /// <summary>
        /// Returns the centre of the current frame. Call it only when IsDrawable is true, because
        /// the texture is null before it loads.
        /// </summary>
        public Vector2 GetOrigin()
        {
            Texture2D texture = this.GetTexture();
            Rectangle rect = texture.Bounds;
            return new Vector2(rect.Center.X, rect.Center.Y);
        }

        /// <summary>
        /// Steps forward whatever _canPlay is, and wraps over all frames, ignoring startLoop.
        /// </summary>
        public void NextFrame()
        {
            _currentTexture = (_currentTexture + 1) % _textureCount;
        }

        public void PlayAnimation()
        {
            _canPlay = true;
        }

        public float GetWidth()
        {
            return this.GetTexture().Width;
        }
    }
}
