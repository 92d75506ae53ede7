/*
 * Represents one registered Wwise game object and keeps the numeric id the engine knows it by, an
 * ANSI copy of its label, and the engine pointer. Every call passes that id to that engine.
 * Name-based calls copy their strings into temporary UTF-16 buffers that are freed right after the
 * native call. The label buffer lasts until Dispose. The engine pointer is shared with
 * WwiseSharpEngine and is never deleted here.
 */
using System;
using System.Runtime.InteropServices;

namespace WwiseSharp
{
    public unsafe class WwiseSharpGameObject: IDisposable
    {
        /// <summary>
        /// Borrowed from the engine that created this object, and not released by Dispose.
        /// </summary>
        protected WwiseWrapper.WwiseEngine* engine;

        protected uint objectId;

        //object label character, for debug purpose only
        protected sbyte* label;

        public WwiseSharpGameObject(uint objectId, string label, WwiseWrapper.WwiseEngine* engine)
        {
            // Allocated once and kept, because the engine receives this pointer at registration;
            // FreeMemory releases it.
            this.label = (sbyte*)Marshal.StringToHGlobalAnsi(label).ToPointer();
            this.objectId = objectId;
            this.engine = engine;
        }

        private void FreeMemory()
        {
            // Setting the field to null makes GetLabelChar return null afterward instead of the
            // freed address.
            Marshal.FreeHGlobal((IntPtr)label);
            label = null;
        }

        public uint GetAkObjectId()
        {
            return this.objectId;
        }

        public sbyte* GetLabelChar()
        {
            return this.label;
        }

        public void SetActiveListeners(uint listenerMask)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetActiveListeners(this.engine, this.objectId, listenerMask);
        }

        public void PostEvent(uint eventId)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEnginePostEventById(this.engine, eventId, this.objectId);
        }

        public void PostEvent(string eventName)
        {
            // The same temporary-buffer pattern is used by every name-based overload below:
            // allocate, call, then free.
            IntPtr unmanagedAddr = Marshal.StringToHGlobalUni(eventName);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEnginePostEvent(this.engine, (char*)unmanagedAddr, this.objectId);
            Marshal.FreeHGlobal(unmanagedAddr);
        }

        public void SetRTPCValue(string rtpcName, float value)
        {
            IntPtr unmanagedAddr = Marshal.StringToHGlobalUni(rtpcName);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetRtpcValue(this.engine, (char*)unmanagedAddr, value, this.objectId);
            Marshal.FreeHGlobal(unmanagedAddr);
        }

        public void SetRTPCValue(uint rtpcId, float value)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetRtpcValueById(this.engine, rtpcId, value, this.objectId);
        }

        public void SetSwitch(string switchGroupName, string switchName)
        {
            IntPtr unmanagedSwitchGroupName = Marshal.StringToHGlobalUni(switchGroupName);
            IntPtr unmanagedSwitchName = Marshal.StringToHGlobalUni(switchName);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetSwitch(this.engine, (char*)unmanagedSwitchGroupName, (char*)unmanagedSwitchName, this.objectId);
            Marshal.FreeHGlobal(unmanagedSwitchGroupName);
            Marshal.FreeHGlobal(unmanagedSwitchName);
        }

        public void SetSwitch(uint switchGroupId, uint switchId)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetSwitchById(this.engine, switchGroupId, switchId, this.objectId);
        }

        public void SetSinglePosition(WwiseSharpSoundPosition position)
        {
            // Only the three coordinates of the position are forwarded; the object's id selects
            // the target.
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetPosition(this.engine, this.objectId, position.Xposition, position.Yposition, position.Zposition);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The label is released only on an explicit Dispose.
            if (disposing)
            {
                FreeMemory();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
