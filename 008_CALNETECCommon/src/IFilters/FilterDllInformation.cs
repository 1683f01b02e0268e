/*
 * Holds the identity of a filter implementation: the DLL path, the COM class ID and a display
 * class name. The values are fixed by a constructor and read only through getters, and the copy
 * constructor duplicates another instance field by field. InternalFilterLoader's load results
 * derive from this type and add the created filter to it.
 */
#region #using Directives

using CALNETEC.Common.API;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Common.IFilters
{
    [System.Serializable()]
    public class FilterDllInformation : MarshalByRefWithLifetimeManagement
    {
        private string _dllName = null;
        private System.Guid _classId = System.Guid.Empty;
        private string _className = null;

        private FilterDllInformation()
        {
        }

        public FilterDllInformation(FilterDllInformation yOther)
        {
            Import(yOther);
        }

        public FilterDllInformation(string yClassName, string yDllName, System.Guid yClassId)
        {
            _className = yClassName;
            _dllName = yDllName;
            _classId = yClassId;
        }

        public string DllName
        {
            get { return _dllName; }
        }

        public System.Guid ClassID
        {
            get { return _classId; }
        }

        public string ClassName
        {
            get { return _className; }
        }

        /// <summary>
        /// Copies through the other object's getters, so a null yOther throws here.
        /// </summary>
        private void Import(FilterDllInformation yOtherObject)
        {
            _dllName = yOtherObject.DllName;
            _classId = yOtherObject.ClassID;
            _className = yOtherObject.ClassName;
        }
    }
}
