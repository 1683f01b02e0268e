/*
 * A jQuery Mobile form tag that takes its action, method, id and name from the constructor. Just
 * before rendering it copies the owning document's encoding name into the accept-encoding and
 * accept-charset attributes, so they match the encoding in use at render time.
 */
using System;
using System.Text;

namespace CALNETEC.HTML.JQuery
{
    [Serializable]
    public class JQForm : JQTag
    {
        public JQForm(string yIDName, string yAction, string yMethod)
            : base("form")
        {
            Attributes["action"] = yAction;
            Attributes["method"] = yMethod;
            // The same text serves as both id and name.
            ID                   = yIDName;
            Name                 = yIDName;
        }

        protected override void OnBeforeRender()
        {
            base.OnBeforeRender();
            // A form not yet attached to a document is rendered without the encoding attributes.
            if (this.Document != null)
            {
                Attributes["accept-encoding"] = Document.Encoding.WebName;
                Attributes["accept-charset"] = Document.Encoding.WebName;
            }
        }

       
    }
}
