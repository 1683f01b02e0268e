/*
 * Emits a script element whose body is one literal child, which the ScriptCode property reads and
 * replaces as raw text.
 */
using System;


namespace CALNETEC.HTML
{
    [Serializable]
    public class HTMLScript : HTMLNewLineTag
    {
        private HTMLLiteral _code = new HTMLLiteral();

        public HTMLScript() : base("script")
        {
            AddObject<HTMLLiteral>(_code);
        }

        public string ScriptCode
        {
            get { return _code.Literal; }
            set { _code.Literal = value; }
        }
    }
}
