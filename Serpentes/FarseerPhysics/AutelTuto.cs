/*
 * Runs a tutorial altar in which two sensor circles, one on each side of the mechanism object,
 * detect each snake head, post sounds and play that head's animation. AddGameObjectMecanisme
 * places the sensors and the snake and holds the snake's centre static, so it must run after
 * construction and before play. The other Add methods must also run first, because collisions and
 * Update use their objects. Once both heads have touched, Update counts milliseconds, plays the
 * mechanism and Pierre animations after 1000, and plays the Menotte animation after 2700, then
 * frees the snake and stops.
 */
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using WwiseSharp;

namespace FarseerPhysics
{
    class AutelTuto
    {
        Body _bodyLeft;
        Body _bodyRight;

        World _world;

        GameObject _gameObjectMecanisme;
        GameObject _gameObjectTeteGauche;
        GameObject _gameObjectTeteDroite;
        GameObject _gameObjectPierre;
        GameObject _gameObjectMenotte;
        
        Serpent _serpent;

        bool _teteLeftHasTouched;
        bool _teteRightHasTouched;

        WwiseSharpGameObject _GOenv;
        bool _menotte1played;
        bool _menotte2played;

        float _timeToAnimate;
        bool _autelFini;
        public AutelTuto(World world, Serpent serpent, WwiseSharpGameObject GOenv)
        {
            _GOenv = GOenv;
            _world = world;

            _serpent = serpent;

            // Radius 0.5 and density 1 in physics units; as sensors, the circles report contact
            // without pushing the heads.
            _bodyLeft = BodyFactory.CreateCircle(_world, 0.5f, 1);
            _bodyLeft.IsSensor = true;

            _bodyRight = BodyFactory.CreateCircle(_world, 0.5f, 1);
            _bodyRight.IsSensor = true;

            _bodyLeft.OnCollision += CollisionLeft;
            _bodyRight.OnCollision += CollisionRight;
        }

        public void Update(GameTime gameTime)
        {
            // _autelFini stops the sequence from running again once it has finished.
            if (_teteLeftHasTouched && _teteRightHasTouched && !_autelFini)
            {
                _timeToAnimate += (float) gameTime.ElapsedGameTime.TotalMilliseconds;

                // Posted once, on the first frame in which both heads have touched.
                if (!_menotte2played)
                {
                    _GOenv.PostEvent("Play_Tuto_Menotte2");
                    _menotte2played = true;
                }

                // These 1000 ms checks keep passing on every later frame, so PlayAnimation is
                // called repeatedly until the sequence ends.
                if (_timeToAnimate > 1000)
                {
                    _gameObjectMecanisme.PlayAnimation();
                }

                if (_timeToAnimate > 1000)
                {
                    _gameObjectPierre.PlayAnimation();
                }

                // At 2700 ms the snake's centre is released and the sequence ends.
                if (_timeToAnimate > 2700)
                {
                    _gameObjectMenotte.PlayAnimation();
                    _serpent.SetCenterStatic(false);
                    _autelFini = true;
                }
            }
        }

        #region collision

        public bool CollisionLeft(Fixture a, Fixture b, Contact c)
        {
            // Compares by reference against the literal, so UserData must hold that same interned
            // string instance.
            if (ReferenceEquals(b.Body.UserData, "iteteG"))
            {
                _teteLeftHasTouched = true;
                // Only the first head to arrive posts this event, and only once.
                if (!_teteRightHasTouched && !_menotte1played)
                {
                    _GOenv.PostEvent("Play_TutoMenotte1");
                    _menotte1played = true;
                }
                _gameObjectTeteGauche.PlayAnimation();
            }
            // Returning true keeps the contact active.
            return true;
        }

        public bool CollisionRight(Fixture a, Fixture b, Contact c)
        {
            if (ReferenceEquals(b.Body.UserData, "iteteD"))
            {
                _teteRightHasTouched = true;
                if (!_teteLeftHasTouched && !_menotte1played)
                {
                    _GOenv.PostEvent("Play_TutoMenotte1");
                    _menotte1played = true;
                }
                _gameObjectTeteDroite.PlayAnimation();
            }
            return true;
        }

        #endregion

        #region GO

        public void AddGameObjectTeteGauche(GameObject go)
        {
            _gameObjectTeteGauche = go;
        }

        public void AddGameObjectTeteDroite(GameObject go)
        {
            _gameObjectTeteDroite = go;
        }

        public void AddGameObjectPierre(GameObject go)
        {
            _gameObjectPierre = go;
        }

        public void AddGameObjectMenotte(GameObject go)
        {
            _gameObjectMenotte = go;
        }

        public void AddGameObjectMecanisme(GameObject go)
        {
            _gameObjectMecanisme = go;
            // Dividing pixels by 64 gives physics units. Example: a mechanism at (640, 320) that
            // is 256 wide puts the left sensor at (8, 5.5) and the right at (12, 5.5).
            _bodyLeft.Position = _gameObjectMecanisme.GetPositionCurrentFrame()/64 + new Vector2(-(_gameObjectMecanisme.GetWidthAnimation() / 2)/64, 0.5f);
            _bodyRight.Position = _gameObjectMecanisme.GetPositionCurrentFrame() / 64 + new Vector2((_gameObjectMecanisme.GetWidthAnimation() / 2) / 64, 0.5f);
            // The snake is placed 2.6 units left of and 3 below the mechanism, for example at
            // (7.4, 8), and its centre stays static until Update frees it.
            _serpent.SetPosition(_gameObjectMecanisme.GetPositionCurrentFrame() / 64 + new Vector2(-2.6f, 3));
            _serpent.SetCenterStatic(true);
        }
        #endregion
    }
}
