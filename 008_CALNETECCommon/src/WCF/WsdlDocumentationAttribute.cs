/*
 * Attribute that attaches a description text and a language tag to classes, enums, methods,
 * properties, fields or interfaces; it only stores the two strings.
 */
using System;

namespace CALNETEC.Common.WCF
{
    /// <summary>
    /// AllowMultiple lets one member carry several instances, for example one per Lang value. Both
    /// strings default to empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = true)]
    public class WsdlDocumentationAttribute : Attribute
    {
        private string _description = "";
        private string _language = "";

        public WsdlDocumentationAttribute()
            : base()
        {
        }

        public WsdlDocumentationAttribute(string yDescription)
            : base()
        {
            this._description = yDescription;
        }

        public string Lang
        {
            set { _language = value; }
            get { return _language; }
        }

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }
    }
}
