using System;
using System.Collections; 
using System.Collections.Specialized;

using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;


namespace CALNETEC.Environment.Admin.Configuration
{
	/// <summary>
	/// Zusammenfassung für CoreDynamicConfigurationManager.
	/// </summary>
	public class CoreDynamicConfigurationManager : DynamicConfigurationManagerBase, ICoreDynamicConfigurationManager
	{
		private InfoNodePath	_relativeCoreRootPath = new InfoNodePath("Cores");
		private ICoreDynamicConfigurationRefiner _refiner;
		/// <summary>
		/// Cache keyed by the upper-cased core name, so "core1" and "CORE1" share an entry; it
		/// holds clones so callers cannot alter it.
		/// </summary>
		private Hashtable _cache = new Hashtable();

		public CoreDynamicConfigurationManager(InfoManager yInfoManager, ICoreDynamicConfigurationRefiner yRefiner) : base(yInfoManager)
		{
			_refiner = yRefiner;
		}

		#region public Methoden
		public void SetConfiguration(CoreDynamicConfiguration yConfig, string yCoreName, Guid ySessionId, ExceptionListener yExListener)
		{
			// Invalidated before writing, so a later fill rereads the store even if the save
			// fails.
			SetCacheDirtyForCore(yCoreName);
			InfoNodePath path = _relativeCoreRootPath + new InfoNodePath(yCoreName);
			// The stored Name always matches the core node name, whatever the config carried.
			yConfig.Name = yCoreName;
			InternSetConfiguration(path, DynamicConfigSaveMode.FullSave, yConfig, ySessionId, yExListener);
		}

        /// <summary>
        /// Sets a core configuration that stores only changed values instead of a complete configuration.
        /// In order to prevent permanent overwrite by default, this change seems the best way.
        /// See also TRAC #857. (22.01.2009)
        /// </summary>
        /// <param name="yConfig"></param>
        /// <param name="yCoreName"></param>
        /// <param name="ySessionId"></param>
        /// <param name="yExListener"></param>
        public void SetConfigurationOnlyChanged(CoreDynamicConfiguration yConfig, string yCoreName, Guid ySessionId, ExceptionListener yExListener)
        {
            SetCacheDirtyForCore(yCoreName);
            InfoNodePath path = _relativeCoreRootPath + new InfoNodePath(yCoreName);
            yConfig.Name = yCoreName;
            InternSetConfiguration(path, DynamicConfigSaveMode.SaveOnlyChanged, yConfig, ySessionId, yExListener);
        }

        public void FillConfiguration(CoreDynamicConfiguration yConfigToFill, string yCoreName, ExceptionListener yExListener)
        {
            // A cache hit skips the store entirely; the refiner still runs on every call.
            if (_cache.ContainsKey(yCoreName.ToUpper()))
            {
                CoreDynamicConfiguration dynCfgCached = (CoreDynamicConfiguration)_cache[yCoreName.ToUpper()];
                yConfigToFill.ImportFromSelfStoringDynamicConfig(dynCfgCached);
            }
            else
            {
                // The created sub listener is discarded; read errors go to the caller's listener.
                yExListener.NewSubListener("FillCoreConfiguration");
                InfoNodePath path = _relativeCoreRootPath + new InfoNodePath(yCoreName);
                object lastExBefore = yExListener.LastExceptionInfo;
                InternFillConfiguration(path, yConfigToFill, yExListener);
                // The result is cached only when reading recorded no new exception.
                if (ReferenceEquals(yExListener.LastExceptionInfo, lastExBefore))
                {
                    _cache[yCoreName.ToUpper()] = yConfigToFill.Clone();
                }
            }
            // Refinement applies after caching, so the cached copy stays unrefined.
            _refiner?.RefineConfig(yConfigToFill);
        }

        /// <summary>
        /// Removes all DynamicConfiguration-entries for the given core.
        /// </summary>
        /// <param name="yCoreName"></param>
        public void RemoveCoreConfiguration(string yCoreName)
        {
            // Invalidated first; deletion failures are only logged, never thrown.
            SetCacheDirtyForCore(yCoreName);
            try
			{
				InfoNodePath ipath = this._relativeCoreRootPath + new InfoNodePath(yCoreName);
				ExceptionListener delListener = new ExceptionListener("RemoveCoreCOnfig");
				this.DeleteNodeRecursive(ipath, delListener);
				foreach(ExceptionInfo ei in delListener.VeryAllExceptions)
				{
					DebugLog.WriteLine("COREDYNAMICCONFIGURATIONMANAGER: RemoveCoreConfiguration: "+ei);
				}
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("COREDYNAMICCONFIGURATIONMANAGER: Fehler beim Entfernen des Cores " + yCoreName + ":\r\n" + new ExceptionInfo(ex));
			}
        }

		/// <summary>
		/// Retrieves a spot complete <see cref="CoreDynamicConfiguration"/>.
		/// (If reading of the config fails, null will be returned).
		/// </summary>
		/// <remarks>[2010-09-03] Wahrscheinlich ist dies hier obsolet, nachdem ein Caching in den FillCoreConfig-Blöcken aktiv ist.</remarks>
		/// <param name="yCoreName">Name of the desired core.</param>
		/// <returns>DynamicConfig object with its properties set <b>or</b>
		/// null when the configuration is corrupted.</returns>
		public CoreDynamicConfiguration GetCoreDynamicConfiguration(string yCoreName)
        {
            try
            {
                CoreDynamicConfiguration dynCfg = new CoreDynamicConfiguration();
                ExceptionListener exListener = new ExceptionListener("GetCoreDynamicConfiguration");
                FillConfiguration(dynCfg, yCoreName, exListener);
                // Null is returned when any exception was recorded, even if some values were read.
                if (exListener.LastExceptionInfo == null)
                {
                    return dynCfg;
                }
            }
            catch (Exception exOuter)
            {
                DebugLog.WriteLine("COREDYNAMICCONFIGURATIONMANAGER: Fehler beim Auslesen der DynamicConfig für Core "
                    + yCoreName + ":\r\n" + new ExceptionInfo(exOuter));
            }
            return null;
        }

        public String[] GetAllCoreNames()
        {
            // An empty array, never null, when the Cores node cannot be read or has no children.
            String[] retVal = new String[0];
            ExceptionListener exListener = new ExceptionListener("GetCoreNameListener");
            InfoNodeInfo[] nodeInfos = InfoNamespace.GetSubNodesFromInfoNode(_relativeCoreRootPath, exListener);
            if (!exListener.HasCatchedExceptions)
            {
                StringCollection sc = new StringCollection();
                foreach (InfoNodeInfo info in nodeInfos)
                {
                    sc.Add(info.Name);
                }
                if (sc.Count > 0)
                {
                    retVal = new String[sc.Count];
                    sc.CopyTo(retVal, 0);
                }
            }
            exListener.DebugLogIfCatchedExceptions();
            return retVal;
        }
        #endregion

        #region private Methoden
        private void SetCacheDirtyForCore(string yCoreName)
        {
            if (_cache.ContainsKey(yCoreName.ToUpper())) _cache.Remove(yCoreName.ToUpper());
        }
        #endregion
    }
}
