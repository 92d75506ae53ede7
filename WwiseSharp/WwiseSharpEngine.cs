/*
 * Wraps one native Wwise engine instance in a managed object: the constructor creates it, each
 * method forwards its call with the stored pointer, and Dispose deletes it. String arguments are
 * copied into temporary UTF-16 unmanaged buffers that are freed right after each native call
 * returns. RegisterGameObject creates game objects that hold the same engine pointer, so their own
 * calls reach this native engine. Term and Dispose are separate calls, and Dispose only deletes
 * the native instance.
 */
using System;
using System.Runtime.InteropServices;

namespace WwiseSharp
{
    public unsafe class WwiseSharpEngine: IDisposable
    {
        /// <summary>
        /// Native engine handle owned by this object; it is set to null once Dispose has deleted
        /// it.
        /// </summary>
        protected WwiseWrapper.WwiseEngine* akengine;

        public WwiseSharpEngine()
        {
            akengine = WwiseWrapper.WwiseEngineNativeWrapper.CreateEngine();
        }

        /**
         * Initialize the wwise engine
         * @return is this init successful
         */
        public bool Init()
        {
            return WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineInit(akengine);
        }

        /**
         * Set the root path of wwise work unit
         * The parameter may end with "/" or not
         * @param basePath work unit root path
         */
        public void SetBasePath(string basePath)
        {
            // Adds a trailing slash when it is missing, so "Banks" becomes "Banks/" and "Banks/"
            // is passed unchanged; an empty string throws IndexOutOfRangeException at index -1.
            if (basePath[basePath.Length - 1] != '/')
            {
                basePath = basePath + "/";
            }

            // The buffer lives only until the FreeHGlobal below, so the pointer handed over is
            // valid only during the call.
            IntPtr unmanagedBasePath = Marshal.StringToHGlobalUni(basePath);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetBasePath(akengine, (char*)unmanagedBasePath);
            Marshal.FreeHGlobal(unmanagedBasePath);
        }

        /**
         * Set the language specific directory name
         * The parameter may end with "/" or not
         */
        public void SetLangSpecificDirName(string langSpecificDirName)
        {
            // Uses the same slash handling as SetBasePath, so "English(US)" becomes
            // "English(US)/".
            if (langSpecificDirName[langSpecificDirName.Length - 1] != '/')
            {
                langSpecificDirName = langSpecificDirName + "/";
            }

            IntPtr unmanagedLangSpecificDirName = Marshal.StringToHGlobalUni(langSpecificDirName);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetLanguageSpecificDir(akengine, (char*)unmanagedLangSpecificDirName);
            Marshal.FreeHGlobal(unmanagedLangSpecificDirName);
        }

        /**
         * Load Wwise soundbank
         * @param bankName soundbank name
         */
        public void LoadBank(string bankName)
        {
            IntPtr unmanagedBankName = Marshal.StringToHGlobalUni(bankName);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineLoadBank(akengine, (char*)unmanagedBankName);
            Marshal.FreeHGlobal(unmanagedBankName);
        }

        public WwiseSharpGameObject RegisterGameObject(uint objectId, string gameObjectLabel)
        {
            // The game object keeps the engine pointer and its own ANSI label buffer, and this
            // registration call receives a pointer to that buffer.
            WwiseSharpGameObject newGo = new WwiseSharpGameObject(objectId, gameObjectLabel, this.akengine);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineRegisterGameObject(this.akengine, newGo.GetAkObjectId(), newGo.GetLabelChar());

            return newGo;
        }

        public void SetState(string stateGroup, string state)
        {
            IntPtr unmanagedStateGroup = Marshal.StringToHGlobalUni(stateGroup);
            IntPtr unmanagedState = Marshal.StringToHGlobalUni(state);
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetState(this.akengine, (char*)unmanagedStateGroup, (char*)unmanagedState);
            // Both buffers are freed only after the native call, because it receives a pointer to
            // each.
            Marshal.FreeHGlobal(unmanagedStateGroup);
            Marshal.FreeHGlobal(unmanagedState);
        }

        public void SetState(uint stateGroupId, uint stateId)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineSetStateById(this.akengine, stateGroupId, stateId);
        }

        public void Update()
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineUpdate(this.akengine);
        }

        public void UnregisterGameObject(WwiseSharpGameObject wgo)
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineRemoveGameObject(this.akengine, wgo.GetAkObjectId());
        }

        public void UnregisterAllGameObject()
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineRemoveAllGameObject(this.akengine);
        }

        /// <summary>
        /// Shuts the engine down through the native wrapper but keeps the native instance, which
        /// only Dispose deletes.
        /// </summary>
        public void Term()
        {
            WwiseWrapper.WwiseEngineNativeWrapper.WwiseEngineTerm(this.akengine);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The native engine is deleted only on an explicit Dispose, and the pointer is then
            // nulled so a repeated Dispose skips the delete.
            if (disposing && this.akengine != null)
            {
                WwiseWrapper.WwiseEngineNativeWrapper.DeleteWwiseEngine(this.akengine);
                this.akengine = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
