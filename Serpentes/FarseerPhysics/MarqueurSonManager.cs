/*
 * Tracks which sound marker the player has reached and, as the index moves forward, sets the Wwise
 * zone switches and the wheel sound on the environment object.
 */
using System;
using System.Collections;
using System.Linq;
using WwiseSharp;

namespace FarseerPhysics
{
    class MarqueurSonManager
    {
        ArrayList _marqueurSonList;
        int _index;
        Boolean _marqueurSonAvailable = true;

        WwiseSharpGameObject _GOenv;

        public MarqueurSonManager(WwiseSharpGameObject GOenv)
        {
            _GOenv = GOenv;
            _marqueurSonList = new ArrayList();
            _index = 0;
        }

        public void AddMarqueurSon(MarqueurSon m)
        {
            _marqueurSonList.Add(m);

            // Adding a marker makes the manager available again even after the flag was cleared.
            _marqueurSonAvailable = true;
        }

        /// <summary>
        /// _index stops at Count, where GetMarqueurSon returns null, and a further call only clears
        /// the flag. The Wwise changes depend on the index alone, e.g. reaching 5 stops the wheel
        /// sound and sets Zone to Nuit.
        /// </summary>
        public void NextMarqueur()
        {
            if (_index < _marqueurSonList.Count)
                _index++;
            else
                _marqueurSonAvailable = false;

            if (_index == 3)
            {
                _GOenv.SetSwitch("Zone", "Temple");
                _GOenv.SetSwitch("SubZone", "One");
            }
            if (_index == 4)
            {
                _GOenv.PostEvent("Play_Wheel");
            }
            if (_index == 5)
            {
                _GOenv.PostEvent("Stop_Wheel");
                _GOenv.SetSwitch("Zone", "Nuit");
                _GOenv.SetSwitch("SubZone", "One");
            }
            if (_index == 6)
            {
                _GOenv.SetSwitch("SubZone", "Two");
            }
        }

        public MarqueurSon GetMarqueurSon()
        {
            if (_index < _marqueurSonList.Count)
                return (MarqueurSon)_marqueurSonList[_index];
            else
                return null;
        }

        public Boolean HasMarqueurSonAvailable()
        {
            // _index never passes Count, so the flag cleared past the last marker decides.
            return _marqueurSonAvailable && _index <= _marqueurSonList.Count;
        }

        public int GetIndex()
        {
            return _index;
        }
    }
}
