/*
 * A case-insensitive text filter over a list of search terms. A term starting with "~" is negated,
 * and a term starting with "*" always uses contains matching; other terms use contains or
 * starts-with depending on UseContains. Terms are tried in list order and the first one that hits
 * decides the result. When none hits, the filter matches only if every term is negated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Windows.Forms.Filter
{
    [Serializable]
    public class PELMETRATextFilter
    {
        List<string> _searchTextList = new List<string>();

        private bool _useContains = true;
        private bool _useNegate = true;

        public PELMETRATextFilter(bool yUseContains = true, bool yUseNegate = false)
        {
            _useContains = yUseContains;
            _useNegate = yUseNegate;
        }

        public void Clear()
        {
            _searchTextList.Clear();
        }

        public bool Matches(string yTextToSearch, bool yNotSpecified = true)
        {
            if (_searchTextList.Count == 0)
            {
                // With no terms the caller decides, through yNotSpecified, whether everything or
                // nothing passes.
                return yNotSpecified;
            }

            foreach (string mySearchText in _searchTextList)
            {
                bool myNegate = mySearchText.StartsWith("~");
                // Example: with UseContains false, "*ab" matches "grab" while "ab" matches only
                // text starting with ab.
                bool myUseContains = _useContains || mySearchText.StartsWith("*");

                // Removes every "~" and "*" anywhere in the term, not just the prefix. Example:
                // "~*a*b" searches for "ab"; "*~x" searches for "x" and is not negated, because it
                // does not start with "~".
                string mySearchTextClean = mySearchText.Replace("~", "").Replace("*", "");

                if (myUseContains)
                {
                    // Both sides are lowered with the invariant culture, so the comparison ignores
                    // case the same way under any culture; a null text to search throws.
                    if (yTextToSearch.ToLowerInvariant().Contains(mySearchTextClean.ToLowerInvariant()))
                    {
                        // Example: terms ["~old", "note"] against "old note" hit the first term
                        // and give false, while "new note" hits the second and gives true.
                        return myNegate ? false : true;
                    }
                }
                else
                {
                    if (yTextToSearch.ToLowerInvariant().StartsWith(mySearchTextClean.ToLowerInvariant()))
                    {
                        return myNegate ? false : true;
                    }
                }
            }

            // Reached when no term hit; a filter made only of negated terms then matches.
            return _searchTextList.All(t => t.StartsWith("~"));
        }

        public bool IsSpecified
        {
            get
            {
                return _searchTextList.Count > 0;
            }
        }

        public int Count
        {
            get
            {
                return _searchTextList.Count;
            }
        }

        public void Add(String yText)
        {
            _searchTextList.Add(yText);
        }
        /// <summary>
        /// Returns the live list, so changes made through it change the filter directly.
        /// </summary>
        public List<String> SearchTextList
        {
            get
            {
                return _searchTextList;
            }
        }

        public bool UseContains
        {
            get
            {
                return _useContains;
            }
            set
            {
                _useContains = value;
            }
        }

        public bool UseNegate
        {
            get
            {
                return _useNegate;
            }
            set
            {
                _useNegate = value;
            }
        }
    }
}
