/*
 * A jQuery Mobile tag that renders as a div, used as the building block for pages and their
 * header, content and footer.
 */
using System;
using CALNETEC.HTML.Data;

namespace CALNETEC.HTML.JQuery
{
    [Serializable]
    public class JQDiv : JQTag
    {
        public JQDiv() : base("div")
        {
        }       
    }
}
