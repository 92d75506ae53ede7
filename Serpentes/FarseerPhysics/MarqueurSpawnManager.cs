/*
 * Tracks which checkpoint the player has reached in an ordered list of spawn markers. Markers are
 * added in level order. Each NextMarqueur call advances the shared index, plays that marker's
 * animation and posts the checkpoint sound to the Wwise object. GetMarqueurSpawn and CheckMarqueur
 * read the current and the next marker from that same index.
 */
using System;
using System.Linq;
using System.Collections;
using WwiseSharp;

namespace FarseerPhysics
{
    class MarqueurSpawnManager
    {
        private ArrayList _marqueurSpawnList;
        private int _index;
        private bool _canSpawn;
        private WwiseSharpGameObject _g;

        public MarqueurSpawnManager(WwiseSharpGameObject go)
        {
            _marqueurSpawnList = new ArrayList();
            // -1 means no checkpoint has been reached yet, so GetMarqueurSpawn returns null and
            // CanSpawn stays false until the first NextMarqueur.
            _index = -1; 
            _g = go; 
        }
        
        /// <summary>
        /// Adds a marqueurSpawn in the ArrayList containing all of the spawn flags of the level (Order matters here)
        /// </summary>
        /// <param name="m">The MarqueurSpawn one wants to add</param>
        public void AddMarqueurSpawn(MarqueurSpawn m)
        {
            _marqueurSpawnList.Add(m);
        }

        /// <summary>
        ///Sets the _index to the next SpawnMarkeur in the Array
        /// </summary>
        public void NextMarqueur()
        {
            // At the last marker the index stays put, so later calls replay its animation and
            // sound; with three markers, successive calls move the index -1→0→1→2→2.
            if (_index + 1 < _marqueurSpawnList.Count)
            {
                 _index ++;
            }

            ((MarqueurSpawn)_marqueurSpawnList[_index]).PlayAnimation();
            _g.PostEvent("Play_Checkpoint"); // wwise : checkpoint sound

   
            if (!_canSpawn)
            {
                _canSpawn = true;
            }
        }

        /// <summary>
        /// Gets the Client's spawn flag based on _index
        /// </summary>
        public MarqueurSpawn GetMarqueurSpawn()
        {
            if (_marqueurSpawnList.Count != 0 && _index != -1)
            {
                return (MarqueurSpawn)_marqueurSpawnList[_index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Check if the client is ready to play
        /// </summary>
        /// <returns>canSpawn</returns>
        public bool CanSpawn()
        {
            return _canSpawn;
        }

        /// <summary>
        /// Returns the next checkpoint if _index + 1 < _marqueurSpawnList.Count
        /// </summary>
        /// <returns> The next checkpoint MarqueurSpawn</returns>
        public MarqueurSpawn CheckMarqueur()
        {
            // Looks one marker ahead without moving the index, and returns null once the last
            // marker is current.
            if (_marqueurSpawnList.Count != 0 && _index + 1 < _marqueurSpawnList.Count)
            {
                return (MarqueurSpawn)_marqueurSpawnList[_index + 1];
            }
            else
            {
                return null;
            }
        }

    }
}
