/*
 * Keeps debug categories in a table keyed by their name, so each name maps to one stored category.
 * Callers register categories by name or by instance, ask whether a name is registered or switched
 * on, and read every entry back as an array sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public class PELMETRADebugClassCollection
    {
        #region Store debug classes

        private HashtableEx<string, PELMETRADebugClass> _htxClasses = new HashtableEx<string, PELMETRADebugClass>();

        #endregion Store debug classes

        #region Operations

        /// <summary>
        /// Copies the stored values into a new list and sorts that list using the categories' name
        /// ordering. The table itself is never reordered, and each call returns a fresh array.
        /// </summary>
        public PELMETRADebugClass[] ToArray()
        {
            List<PELMETRADebugClass> htxClasses = new List<PELMETRADebugClass>(_htxClasses.ValuesToArray());
            htxClasses.Sort();
            return htxClasses.ToArray();
        }

        #endregion Operations

        #region Properties

        #region Property Wrapper
        
        public PELMETRADebugClass this[string yClassName]
        {
            get { return _htxClasses[yClassName]; }
        }

        public Int32 Count
        {
            get { return _htxClasses.Count; }
        }

        #endregion Property Wrapper

        #endregion Properties

        #region Methods

        public Boolean Contains(string yClassName)
        {
            return _htxClasses.ContainsKey(yClassName);
        }

        /// <summary>
        /// A category that the lookup yields as null is reported as inactive instead of causing an
        /// exception.
        /// </summary>
        public Boolean IsActive(string yClassName)
        {
            PELMETRADebugClass debugClass = _htxClasses[yClassName];
            return debugClass != null && debugClass.Active;
        }

        public void RegisterClass(string yClassName, Boolean yActive = false)
        {
            _htxClasses[yClassName] = new PELMETRADebugClass(yClassName, yActive);
        }

        /// <summary>
        /// Keys the entry by the instance's own Name, and returns without doing anything when the
        /// argument is null.
        /// </summary>
        public void RegisterClass(PELMETRADebugClass yDebugClass)
        {
            if (yDebugClass == null)
            {
                return;
            }

            _htxClasses[yDebugClass.Name] = yDebugClass;
        }

        public void RemoveClass(string yClassName)
        {
            _htxClasses.Remove(yClassName);
        }

        /// <summary>
        /// Removes by the instance's Name, so it removes whatever is stored under that name, even a
        /// different instance that shares the name.
        /// </summary>
        public void RemoveClass(PELMETRADebugClass yDebugClass)
        {
            if (yDebugClass == null)
            {
                return;
            }

            _htxClasses.Remove(yDebugClass.Name);
        }

        #endregion
    }
}
