namespace FarseerPhysics
{
    using System.Collections.Generic;
    using FarseerPhysics.SamplesFramework;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Cette classe stock et dessine des GameObject.
    /// Elle permet aussi de changer le niveau actuel du jeu.
    /// </summary>
    class GameObjectManager
    {
        /// <summary>
        /// Cette liste stock les différents niveau du jeu.
        /// Pour chaque element de type LinkedList<GameObject>[],
        /// les calques sont stockés sous forme de LinkedList<GameObject>.
        /// </summary>
        private List<LinkedList<GameObject>[]> listGameObjects;

        /// <summary>
        /// Pour chaque niveau, cette liste indique la vitesse de déplacement
        /// des calques du niveau lors du déplacement de camera.
        /// Pour de l'arrière plan on donnera une vitesse petite alors
        /// que pour les calques avants, on donnera une vitesse assez grande.
        /// </summary>
        private List<Vector2[]> listScrollSpeed;
        
        /// <summary>
        /// Ce constructeur créer les deux listes utilisées.
        /// </summary>
        public GameObjectManager()
        {
            listGameObjects = new List<LinkedList<GameObject>[]>();
            listScrollSpeed = new List<Vector2[]>();
        }

        /// <summary>
        /// Cette methode charge un nouveau niveau dans le jeu.
        /// </summary>
        public void LoadNewLevel()
        {
            LinkedList<GameObject>[] tabLinkedList = new LinkedList<GameObject>[10];
            Vector2[] tabScrollSpeed = new Vector2[10];
            for (int i = 0; i < 10; i++)
            {
                tabLinkedList[i] = new LinkedList<GameObject>();
                tabScrollSpeed[i] = new Vector2(1, 1);
            }
            listGameObjects.Add(tabLinkedList);
            listScrollSpeed.Add(tabScrollSpeed);
        }
        
        /// <summary>
        /// Cette methode permet de changer la vitesse de scroll pour un calque du niveau actuel.
        /// </summary>
        /// <param name="layer">Indique le calque a modifier.</param>
        /// <param name="speed">La vitesse à affecter au calque.</param>
        public void SetScrollSpeed(int layer, Vector2 speed)
        {
            listScrollSpeed[listScrollSpeed.Count-1][layer-1] = speed;
        }

        /// <summary>
        /// Cette methode permet d'ajouter un GameObject au niveau actuelle dans le bon calque.
        /// </summary>
        /// <param name="gameObject">Le gameObject à ajouter au niveau.</param>
        /// <param name="layer">Le calque auquel le gameObject doit appartenir.</param>
        public void AddGameObject(GameObject gameObject, int layer)
        {
            listGameObjects[listGameObjects.Count - 1][layer - 1].AddLast(gameObject);
        }

        /// <summary>
        /// Cette methode permet de supprimer un GameObject des différents niveaux.
        /// On utilise cette méthode lorsque l'on destroy un objet au sein d'un niveau.
        /// </summary>
        /// <param name="gameObject">Le GameObject à supprimer.</param>
        /// <param name="layer">Le calque du GameObject à supprimer.</param>
        public void RemoveGameObject(GameObject gameObject, int layer)
        {
            for (int i = listGameObjects.Count - 1; i >= 0; i--)
            {
                listGameObjects[i][layer - 1].Remove(gameObject);
            }
        }

        /// <summary>
        /// Cette méthode permet de mettre à jour les différents niveaux du jeu.
        /// Pour chaque gameObject, on appelle sa mise à jour.
        /// </summary>
        /// <param name="gametime">Le gametime de XNA.</param>
        /// <param name="hasToLoad">Indique qu'on est en cours de chargement de la scene.</param>
        public void Update(GameTime gametime, ref bool hasToLoad)
        {
            for (int i = 0; i < listGameObjects.Count; i++)
            {
                for (int j = 0; j < listGameObjects[i].Length; j++)
                {
                    foreach (GameObject gameObject in listGameObjects[i][j])
                    {
                        gameObject.Update(gametime);
                    }
                }
            }
        }

        /// <summary>
        /// Cette méthode permet de dessiner les GameObjects situés au premier et au second calque des niveaux.
        /// Les calques sont parcourus à l'envers.(du second calque au premier calque)
        /// </summary>
        /// <param name="spriteBatch">Le spriteBatch de XNA.</param>
        /// <param name="camera">La caméra du jeu.</param>
        public void DrawFirstAndSecondPlan(SpriteBatch spriteBatch, Camera2D camera)
        {
            for (int i = 1; i >= 0; i--)
            {
                for (int j = 0; j < listGameObjects.Count; j++)//Dessine les niveaux dans l'ordre normal.
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, camera.GetView(listScrollSpeed[j][i]));
                    foreach (GameObject gameObject in listGameObjects[j][i])
                    {
                        gameObject.Draw(spriteBatch, camera);
                    }
                    spriteBatch.End();
                }
            }
        }

        /// <summary>
        /// Cette méthode permet de dessiner les autres calques des niveaux sauf premier et second calque.
        /// Les calques sont parcourus à l'envers.(du calque 10 au calque 3)
        /// </summary>
        /// <param name="spriteBatch">Le spriteBatch de XNA.</param>
        /// <param name="camera">La caméra du jeu.</param>
        public void DrawOtherPlan(SpriteBatch spriteBatch, Camera2D camera)
        {
            for (int i = 9; i > 1; i--)
            {
                for (int j = 0; j < listGameObjects.Count; j++)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, camera.GetView(listScrollSpeed[j][i]));
                    foreach (GameObject gameObject in listGameObjects[j][i])
                    {
                        gameObject.Draw(spriteBatch, camera);
                    }
                    spriteBatch.End();
                }
            }
        }
    }
}
