namespace FarseerPhysics
{
    using FarseerPhysics.Dynamics;
    using FarseerPhysics.Factories;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Cette classe représente une plateforme mobile.
    /// </summary>
    class PlateformeMobile : Body
    {
         private Vector2 _positionFinale;
        private Vector2 _positionInit;
        private bool _isHorizontale;
        private bool _gotoRight=true;
        private bool _goUp = true;

        /// <summary>
        /// Ce constructeur permet de construire une plateforme mobile.
        /// </summary>
        /// <param name="world">Le monde physique dans lequel se trouve la plateforme.</param>
        /// <param name="width">La largeur de la plateforme.</param>
        /// <param name="height">La hauteur de la Plateforme.</param>
        /// <param name="isHorizontale">Indique si la plateforme se déplace horizontalement ou non.</param>
        public PlateformeMobile(World world, float width, float height,bool isHorizontale)
            : base(world)
        {
            //Creation de la plateforme.
            FixtureFactory.AttachRectangle(width, height, 1, new Vector2(0, 0), this);
            BodyType = BodyType.Kinematic;
            _isHorizontale = isHorizontale;
            if (_isHorizontale)
            {
                LinearVelocity = new Vector2(1,0);
            }
            else
            {
                LinearVelocity = new Vector2(0, -1);
            }
        }

        /// <summary>
        /// Cette méthode permet de mettre à jour la position de la plateforme mobile.
        /// La plateforme change de sens lorsqu'elle dépasse une des positions limites.
        /// </summary>
        /// <param name="gameTime">Le temps du jeu xna.</param>
        public void Update(GameTime gameTime)
        {
            //On vérifie si le mouvement est horizontale ou non.
            if (_isHorizontale)
            {
                if (_gotoRight)
                {
                    if (_positionFinale.X > _positionInit.X)
                    {
                        if (Position.X > _positionFinale.X)
                        {
                            LinearVelocity = new Vector2(-1, 0);
                            _gotoRight = false;
                        }
                    }
                    else
                    {
                        if (Position.X > _positionInit.X)
                        {
                            LinearVelocity = new Vector2(-1, 0);
                            _gotoRight = false;
                        }
                    }
                }
                else
                {
                    if (_positionFinale.X > _positionInit.X)
                    {
                        if (Position.X < _positionInit.X)
                        {
                            LinearVelocity = new Vector2(1, 0);
                            _gotoRight = true;
                        }
                    }
                    else
                    {
                        if (Position.X < _positionFinale.X)
                        {
                            LinearVelocity = new Vector2(1, 0);
                            _gotoRight = true;
                        }
                    }
                }
            }
            else
            {
                if (_goUp)
                {
                    if (_positionFinale.Y > _positionInit.Y)
                    {
                        if (Position.Y < _positionInit.Y)
                        {
                            LinearVelocity = new Vector2(0, 1);
                            _goUp = false;
                        }
                    }
                    else
                    {
                        if (Position.Y < _positionFinale.Y)
                        {
                            LinearVelocity = new Vector2(0, 1);
                            _goUp = false;
                        }
                    }
                }
                else
                {
                    if (_positionFinale.Y > _positionInit.Y)
                    {
                        if (Position.Y > _positionFinale.Y)
                        {
                            LinearVelocity = new Vector2(0, -1);
                            _goUp = true;
                        }
                    }
                    else
                    {
                        if (Position.Y > _positionInit.Y)
                        {
                            LinearVelocity = new Vector2(0, -1);
                            _goUp = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cette méthode permet d'enregistrer la position de la plateforme lors de son initialisation.
        /// Celle ci servira ultérieurement à déplacer la plateforme.
        /// </summary>
        public void SetPositionInit()
        {
            _positionInit = Position;
        }

        /// <summary>
        /// Cette méthode permet de fixer la position finale de la plateforme.
        /// </summary>
        /// <param name="positionFinal">La position finale de la plateforme.</param>
        public void SetPositionFinal(Vector2 positionFinal)
        {
            _positionFinale = positionFinal;
        }
    }
}
