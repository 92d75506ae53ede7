// Stand-in for the native C++ wrapper around the Wwise sound engine, which cannot be had here: it
// plays no sound. It keeps what it is told as state, each key once, in one WwiseEngineRecord per
// engine (WwiseEngineNativeWrapper.Engines[engine->Id]), so repeated calls add nothing, and prints
// one line per call to standard output; calls naming an object that is not registered say so and
// change nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static System.FormattableString;

namespace WwiseWrapper
{
    public struct WwiseEngine
    {
        public int Id; // index of its record in WwiseEngineNativeWrapper.Engines
    }

    public class WwiseEngineRecord
    {
        public bool Initialized, Terminated, Deleted;
        public int Updates;
        public string BasePath, LanguageSpecificDir;
        public readonly HashSet<string> Banks = new();
        public readonly Dictionary<uint, string> GameObjects = new();           // registered: id -> label
        public readonly Dictionary<string, string> States = new();              // group -> state (ids as numbers)
        public readonly Dictionary<(uint Object, string Group), string> Switches = new();          // current switch
        public readonly HashSet<(uint Object, string Group, string Value)> SwitchSettings = new(); // every switch once set
        public readonly Dictionary<(uint Object, string Name), float> Rtpcs = new();
        public readonly Dictionary<uint, uint> ListenerMasks = new();
        public readonly Dictionary<uint, (float X, float Y, float Z)> Positions = new();
        public readonly HashSet<(uint Object, string Event)> Events = new();            // every event once posted
    }

    public static unsafe class WwiseEngineNativeWrapper
    {
        public static readonly List<WwiseEngineRecord> Engines = new();

        /// <summary>
        /// Calls are recorded whether or not Init has run or Term has been called, where the Wwise
        /// sound engine itself does not take calls before Init or after Term.
        /// </summary>
        static void Do(WwiseEngine* e, string line, Action<WwiseEngineRecord> change = null)
        {
            lock (Engines)
            {
                Console.WriteLine("Wwise: " + line);
                change?.Invoke(Engines[e->Id]);
            }
        }

        static void On(WwiseEngine* e, uint id, string line, Action<WwiseEngineRecord> change)
        {
            lock (Engines)
            {
                bool known = Engines[e->Id].GameObjects.TryGetValue(id, out string label);
                Do(e, $"{line} on {id} {(known ? label : "(not registered)")}", known ? change : null);
            }
        }

        static void SetSwitch(WwiseEngine* e, uint id, string group, string value) => On(e, id, $"SetSwitch {group} {value}", r =>
        {
            r.Switches[(id, group)] = value;
            r.SwitchSettings.Add((id, group, value));
        });

        public static WwiseEngine* CreateEngine()
        {
            // Never freed, so the pointer stays valid after DeleteWwiseEngine.
            WwiseEngine* e = (WwiseEngine*)NativeMemory.Alloc((nuint)sizeof(WwiseEngine));
            lock (Engines) { e->Id = Engines.Count; Engines.Add(new WwiseEngineRecord()); }
            Do(e, "CreateEngine " + e->Id);
            return e;
        }

        /// <summary>
        /// Always returns true, although the Wwise engine's own Init can fail.
        /// </summary>
        public static bool WwiseEngineInit(WwiseEngine* e) { Do(e, "Init", r => r.Initialized = true); return true; }
        public static void WwiseEngineSetBasePath(WwiseEngine* e, char* path) { string s = new(path); Do(e, "SetBasePath " + s, r => r.BasePath = s); }
        public static void WwiseEngineSetLanguageSpecificDir(WwiseEngine* e, char* dir) { string s = new(dir); Do(e, "SetLanguageSpecificDir " + s, r => r.LanguageSpecificDir = s); }
        /// <summary>
        /// Records the bank name without reading any file, so a bank that does not exist still
        /// counts as loaded, where Wwise's LoadBank fails.
        /// </summary>
        public static void WwiseEngineLoadBank(WwiseEngine* e, char* bank) { string s = new(bank); Do(e, "LoadBank " + s, r => r.Banks.Add(s)); }
        public static void WwiseEngineRegisterGameObject(WwiseEngine* e, uint id, sbyte* label) { string s = new(label); Do(e, $"RegisterGameObject {id} {s}", r => r.GameObjects[id] = s); }
        public static void WwiseEngineSetState(WwiseEngine* e, char* group, char* state) { string g = new(group), s = new(state); Do(e, $"SetState {g} {s}", r => r.States[g] = s); }
        /// <summary>
        /// Ids are kept as their decimal text, apart from names. In Wwise a name is hashed to the
        /// same id, so setting a state by name and by id changes one state, but here they make two
        /// entries.
        /// </summary>
        public static void WwiseEngineSetStateById(WwiseEngine* e, uint group, uint state) { Do(e, $"SetState {group} {state}", r => r.States[group.ToString()] = state.ToString()); }
        public static void WwiseEngineUpdate(WwiseEngine* e) { Do(e, "Update", r => r.Updates++); }
        public static void WwiseEngineRemoveGameObject(WwiseEngine* e, uint id) { On(e, id, "RemoveGameObject", r => r.GameObjects.Remove(id)); }
        public static void WwiseEngineRemoveAllGameObject(WwiseEngine* e) { Do(e, "RemoveAllGameObject", r => r.GameObjects.Clear()); }
        public static void WwiseEngineTerm(WwiseEngine* e) { Do(e, "Term", r => r.Terminated = true); }
        public static void DeleteWwiseEngine(WwiseEngine* e) { Do(e, "DeleteWwiseEngine", r => r.Deleted = true); }
        public static void WwiseEngineSetActiveListeners(WwiseEngine* e, uint id, uint mask) { On(e, id, "SetActiveListeners " + mask, r => r.ListenerMasks[id] = mask); }
        public static void WwiseEnginePostEvent(WwiseEngine* e, char* name, uint id) { string s = new(name); On(e, id, "PostEvent " + s, r => r.Events.Add((id, s))); }
        public static void WwiseEnginePostEventById(WwiseEngine* e, uint eventId, uint id) { On(e, id, "PostEvent " + eventId, r => r.Events.Add((id, eventId.ToString()))); }
        public static void WwiseEngineSetRtpcValue(WwiseEngine* e, char* name, float value, uint id) { string s = new(name); On(e, id, Invariant($"SetRtpcValue {s} {value}"), r => r.Rtpcs[(id, s)] = value); }
        public static void WwiseEngineSetRtpcValueById(WwiseEngine* e, uint rtpc, float value, uint id) { On(e, id, Invariant($"SetRtpcValue {rtpc} {value}"), r => r.Rtpcs[(id, rtpc.ToString())] = value); }
        public static void WwiseEngineSetSwitch(WwiseEngine* e, char* group, char* name, uint id) => SetSwitch(e, id, new string(group), new string(name));
        public static void WwiseEngineSetSwitchById(WwiseEngine* e, uint group, uint sw, uint id) => SetSwitch(e, id, group.ToString(), sw.ToString());
        public static void WwiseEngineSetPosition(WwiseEngine* e, uint id, float x, float y, float z) { On(e, id, Invariant($"SetPosition {x} {y} {z}"), r => r.Positions[id] = (x, y, z)); }
    }
}
