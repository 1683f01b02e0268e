/*
 * Holds a security item that belongs to a SecurityObjectClass. The shorter constructors chain to
 * the full one and pass empty strings for an omitted name or description. The Class property can
 * swap the class later.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
    [Serializable]
    public class SecurityObject : SecurityItem
    {
        private SecurityObjectClass _objclass;

        public SecurityObject(Guid id, SecurityObjectClass objclass, string name, string description) : base(id, name, description)
        {
            this._objclass = objclass;
        }

        public SecurityObject(Guid id, SecurityObjectClass objclass, string name) : this(id, objclass, name, "")
        {
        }

        public SecurityObject(Guid id, SecurityObjectClass objclass) : this(id, objclass, "", "")
        {
        }

        public SecurityObjectClass Class
        {
            get { return _objclass; }
            set { _objclass = value; }
        }
    }
}
