/*
 * Declares per-core storage of dynamic configuration keyed by core name: save it in full or only
 * its changes, load it, remove it, and list the known core names.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System;

namespace CALNETEC.Environment.Data.Configuration
{
    public interface ICoreDynamicConfigurationManager
    {
        void SetConfiguration(CoreDynamicConfiguration yConfig, string yCoreName, Guid ySessionId, ExceptionListener yExListener);
        void SetConfigurationOnlyChanged(CoreDynamicConfiguration yConfig, string yCoreName, Guid ySessionId, ExceptionListener yExListener);
        /// <summary>
        /// Fills an existing object that the caller passes in, rather than returning a new one.
        /// </summary>
        void FillConfiguration(CoreDynamicConfiguration yConfigToFill, string yCoreName, ExceptionListener yExListener);
        CoreDynamicConfiguration GetCoreDynamicConfiguration(string yCoreName);
        void RemoveCoreConfiguration(string yCoreName);
        string[] GetAllCoreNames();
    }
}
