/*
 * Routes saving and loading of a PELMETRASettingsHolder either to XML files on the local disk or
 * to virtual hook methods that a subclass overrides. FakeWriteToLocalDisk, set by the constructor
 * or the property, picks the route. Writing calls SaveSettings on the holder before it persists
 * anything. Reading calls RestoreSettings after loading, even when no data was found. Both public
 * entry points catch any exception from their try block, record it in an ExceptionListener and
 * pass it to DebugLogIfCatchedExceptions, so those exceptions do not propagate from the try block.
 */
using System;

namespace CALNETEC.Windows.Forms.Settings
{
    public class PELMETRASettingsStoreManager :MarshalByRefObject
    {
        private bool _fakeWriteToLocalDisk;

        public PELMETRASettingsStoreManager():base()
        {
        }
        public PELMETRASettingsStoreManager(bool yFakeWriteToLocalDisk) : this()
        {
            _fakeWriteToLocalDisk= yFakeWriteToLocalDisk;
        }

        public bool FakeWriteToLocalDisk
        {
            get { return _fakeWriteToLocalDisk; }
            set { _fakeWriteToLocalDisk = value; }
        }

        protected virtual void OnPELMETRAClearSettingsCache()
        {
        }

        protected virtual void OnPELMETRAWriteSettingsCache()
        {
        }
        /// <summary>
        /// The base version reads nothing and returns false. Overrides report the read result and
        /// can add failures to yListener, which the caller checks right after the call.
        /// </summary>
        protected virtual bool OnPELMETRAReadSettingsHolder(PELMETRASettingsHolder yHolder,CALNETEC.Common.Exceptions.ExceptionListener yListener)
        {
            return false;
        }
        /// <summary>
        /// The base version persists nothing, so without an override the non-fake write path only
        /// runs SaveSettings.
        /// </summary>
        protected virtual void OnPELMETRAWriteSettingsHolder(PELMETRASettingsHolder yHolder,CALNETEC.Common.Exceptions.ExceptionListener yListener)
        {
        }
        
        public void PELMETRAClearSettingsCache()
        {
            OnPELMETRAClearSettingsCache();
        }
        public void PELMETRAWriteSettingsCache()
        {
        }

        public void PELMETRAWriteSettingsHolder(PELMETRASettingsHolder yHolder)
        {
            // A null holder is ignored without creating a listener or logging anything.
            if(yHolder!=null)
            {
                CALNETEC.Common.Exceptions.ExceptionListener listener = new CALNETEC.Common.Exceptions.ExceptionListener("PELMETRAWriteSettingsHolder");
                try
                {
                    if(FakeWriteToLocalDisk)
                    {
                        // The key becomes part of the file name, so an empty key is refused before
                        // any file path is built.
                        if(yHolder.ObjectKeyName=="")
                        {
                            throw new ArgumentOutOfRangeException("ObjectKeyName","ObjectKeyName darf nicht leer sein");
                        }

                        string fakedFile = GetFakedFileNameForInfoNodePath(yHolder);
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings","FakedWriteToInfoNodes({0})",fakedFile);
                        // SaveSettings runs before either persistence path, so both store the
                        // state it leaves in the holder.
                        yHolder.SaveSettings();
                        yHolder.HTSettings.WriteToXMLFile(fakedFile);
                    }
                    else
                    {
                        yHolder.SaveSettings();
                        OnPELMETRAWriteSettingsHolder(yHolder,listener);
                        // Failures that the override added to the listener go through the catch
                        // block below, which puts them back into this same listener.
                        listener.ThrowIfHasCatchedExceptions();
                    }
                }
                catch(Exception ex)
                {
                    // Every exception, including ones raised from the listener, ends up in the
                    // listener and is only logged on the next line.
                    listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
                }
                listener.DebugLogIfCatchedExceptions();
            }
        }

        public bool PELMETRAReadSettingsHolder(PELMETRASettingsHolder yHolder)
        {
            bool retVal = false;
            CALNETEC.Common.Exceptions.ExceptionListener listener = new CALNETEC.Common.Exceptions.ExceptionListener("PELMETRAReadSettingsHolder");
            try
            {
                if(yHolder.ObjectKeyName=="")
                {
                    throw new ArgumentOutOfRangeException("ObjectKeyName","ObjectKeyName darf nicht leer sein");
                }

                if(FakeWriteToLocalDisk)
                {
                    string fakedFile = GetFakedFileNameForInfoNodePath(yHolder);
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRASettings","FakedReadFromInfoNodes({0})",fakedFile);

                    // A missing file is not an error. retVal stays false, and RestoreSettings
                    // still runs.
                    if(System.IO.File.Exists(fakedFile))
                    {
                        yHolder.HTSettings.ReadFromXMLFile(fakedFile);
                        retVal=true;
                    }
                }
                else
                {
                    retVal = OnPELMETRAReadSettingsHolder(yHolder,listener);
                    listener.ThrowIfHasCatchedExceptions();
                }
                // This runs on both paths whether or not data was loaded, and it is skipped only
                // when an earlier step threw.
                yHolder.RestoreSettings();
            }
            catch(Exception ex)
            {
                listener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
            listener.DebugLogIfCatchedExceptions();
            return retVal;
            
        }

        /// <summary>
        /// The key's dots become underscores and the scope is formatted by its ToString. For
        /// example, key "a.b" gives c:\PELMETRAInfoStore\&lt;scope&gt;_a_b.xml, or
        /// c:\&lt;scope&gt;_a_b.xml when the directory cannot be ensured. Keys "a.b" and "a_b" map
        /// to the same file.
        /// </summary>
        private string GetFakedFileNameForInfoNodePath(PELMETRASettingsHolder yHolder)
        {
            PELMETRAInfoScopeType scopeTyp = yHolder.ScopeTyp;
            string key = yHolder.ObjectKeyName;
            string directory = @"c:\PELMETRAInfoStore";
            if(CALNETEC.Common.DirectoryHelper.EnsureDirectoryExists(directory))
            {
                return string.Format(@"{0}\{1}_{2}.xml",directory,scopeTyp,key.Replace(".","_"));
            }
            else
            {
                return string.Format(@"c:\{0}_{1}.xml",scopeTyp,key.Replace(".","_"));
            }
        }

    }
}
