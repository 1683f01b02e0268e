/*
 * Keeps a list of module names as numbered settings ("Names/Module0", "Names/Module1", ...) beside
 * a "Count" setting, and hands out a CoreModuleConfiguration for each listed name. Adding a module
 * appends its name, while removing one clears that module's own settings and rewrites the list
 * without it. Every read of ModuleNames rebuilds the array from the settings, so the name slots
 * and Count are changed together through SetModuleNames. Enumeration walks the names and yields
 * the configuration object for each one.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    [Serializable]
    public sealed class CoreModuleConfigurationCollection : DynamicConfigurationBase, IEnumerable
    {
        /// <summary>
        /// The name array is captured once at construction, while MoveNext checks against the
        /// collection's current Count.
        /// </summary>
        private class MyEnumerator : System.Collections.IEnumerator
        {
            private CoreModuleConfigurationCollection _collection;
            private string[] _names;
            private int _counter = -1;

            public MyEnumerator(CoreModuleConfigurationCollection yCollection)
            {
                _collection = yCollection;
                _names = _collection.ModuleNames;
            }
            public void Reset()
            {
                _counter = -1;
            }

            #region IEnumerator Members

            /// <summary>
            /// GetModuleConfig builds a new object on each access and returns null if the name is
            /// no longer listed.
            /// </summary>
            public object Current
            {
                get
                {
                    string myName = _names[_counter];
                    return _collection.GetModuleConfig(myName);
                }
            }

            public bool MoveNext()
            {
                _counter++;
                if (_counter < _collection.Count) return true;

                return false;
            }
            #endregion
        }
        #region constructor
        public CoreModuleConfigurationCollection(CoreDynamicConfiguration yParentKonfig)
            : base(yParentKonfig, "Modules")
        { }
        #endregion

        #region counter
        public int Count
        {
            // Convert.ToInt32 accepts whatever numeric or string form the stored value has; a
            // missing setting reads as 0.
            get { return System.Convert.ToInt32(this["Count", 0]); }
        }
        private void SetCount(int yCount)
        {
            this["Count"] = yCount;
        }
        #endregion

        #region IDynamicConfiguration Members
        override public void InitDefaultSettings()
        { }

        #endregion

        #region ModuleNames
        public string[] ModuleNames
        {
            get
            {
                ArrayList names = new ArrayList();

                // Missing slots come back as empty strings, so the array length equals Count. For
                // example, Count 2 with Module0 "A" and Module1 "B" gives {"A","B"}.
                for (int i = 0; i < this.Count; i++)
                {
                    string s = (string)this["Names/Module" + i.ToString(), ""];
                    names.Add(s);
                }
                string[] ret = new string[0];
                if (names.Count > 0)
                {
                    ret = new string[names.Count];
                    names.CopyTo(ret);
                }
                return ret;
            }
        }
        /// <summary>
        /// Clears the old slots using the old Count before storing the new Count. In the other
        /// order, shrinking from 3 names to 2 would leave "Names/Module2" behind.
        /// </summary>
        private void SetModuleNames(IList yModules)
        {
            for (int i = 0; i < this.Count; i++)
            {
                RemoveSetting("Names/Module" + i.ToString());
            }
            SetCount(yModules.Count);
            for (int i = 0; i < yModules.Count; i++)
            {
                this["Names/Module" + i.ToString()] = (string)yModules[i];
            }
        }
        #endregion

        #region ModuleConfigurations
        public CoreModuleConfiguration GetModuleConfig(string yName)
        {
            CoreModuleConfiguration ret = null;

            // Exact, case-sensitive match against the stored names; unlisted names yield null.
            if (Array.IndexOf(this.ModuleNames, yName) >= 0)
            {
                ret = new CoreModuleConfiguration(this, yName);
            }
            return ret;
        }
        public CoreModuleConfiguration AddNewModuleConfig(string yName)
        {
            CoreModuleConfiguration ret = null;

            string[] names = this.ModuleNames;
            // An existing name is not added twice; its configuration is returned instead.
            if (Array.IndexOf(names, yName) >= 0)
            {
                ret = GetModuleConfig(yName);
            }
            else
            {
                ret = new CoreModuleConfiguration(this, yName);
                ArrayList n = new ArrayList(names);
                n.Add(yName);
                SetModuleNames(n);
            }
            return ret;
        }
        public void RemoveModule(string yModuleName)
        {
            CoreModuleConfiguration tmp = GetModuleConfig(yModuleName);
            if (tmp != null)
            {
                tmp.RemoveSettings();
                string[] names = this.ModuleNames;
                int index = Array.IndexOf(names, yModuleName);

                if (index >= 0)
                {
                    // Copies the names before and after the removed index. For example, removing B
                    // (index 1) from {A,B,C} puts A in slot 0, then copies one name from index 2
                    // into slot 1, giving {A,C}.
                    string[] newnames = new string[names.Length - 1];
                    if (index > 0)
                    {
                        Array.Copy(names, 0, newnames, 0, index);
                    }
                    if (index + 1 < names.Length)
                    {
                        Array.Copy(names, index + 1, newnames, index, newnames.Length - index);
                    }
                    SetModuleNames(newnames);
                }
            }
        }
        #endregion
        #region IDynamicConfiguration Members

        override public void InitializeChildMembers()
        { }
        override public void RemoveSettings()
        {
            // ModuleNames is read once here, so each RemoveModule rewriting the list does not
            // disturb the loop. Once all modules are gone, the Count setting itself is removed and
            // reads fall back to 0.
            foreach (string moduleName in this.ModuleNames)
            {
                RemoveModule(moduleName);
            }
            RemoveSetting("Count");
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new MyEnumerator(this);
        }

        #endregion
    }
}
