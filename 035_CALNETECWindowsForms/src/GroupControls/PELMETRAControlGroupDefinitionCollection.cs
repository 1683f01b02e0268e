/*
 * Named, generic list of group control definitions whose lookups go by class name. GetDefinition
 * and the string indexer both scan Definitions in list order, so callers may add to or change the
 * exposed list directly.
 */
using System;
using System.Collections.Generic;
namespace CALNETEC.Windows.Forms.GroupControls
{
    [Serializable]
    public class PELMETRAControlGroupDefinitionCollection<T>
        where T : PELMETRAGroupControlDefinition
    {

        #region Felder

        private string _groupSetName = "";
        public string GroupSetName
        {
            get { return _groupSetName; }
        }
        private List<T> _definitions = new List<T>();
        public List<T> Definitions
        {
            get
            {
                return _definitions;
            }
        }

        #endregion  // Felder
        //--------------------------------------------------------------------

        #region Indexers

        public T this[string yClassName]
        {
            get
            {
                return GetDefinition(yClassName);
            }
        }

        #endregion  // Indexers
        //--------------------------------------------------------------------


        #region Konstruktoren

        public PELMETRAControlGroupDefinitionCollection(string yGroupSetName = "")
        {
            _groupSetName = yGroupSetName;
        }

        #endregion  // Konstruktoren
        //--------------------------------------------------------------------

        #region public Methods

        public T GetDefinition(string yClassName)
        {
            // Linear scan with case-sensitive string equality; with duplicate class names the
            // first one in list order wins.
            foreach (T _i in _definitions)
            {
                if (_i.ClassName == yClassName) { return _i; }
            }

            // T is constrained to a class, so when nothing matches, or the list is empty, the
            // result is null.
            return default(T);
        }

        #endregion  // public Methods
        //--------------------------------------------------------------------
    }
}
