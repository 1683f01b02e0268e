/*
 * Builds an HTML document set up for jQuery Mobile, with the head filled in the constructor
 * according to the chosen JQMVersion. The constructor adds, in order, the viewport meta variable,
 * the custom stylesheet, the icon stylesheet (only for 1.4.5), the structure stylesheet, jQuery,
 * an inline mobileinit script and jQuery Mobile. Pages are held in their own list. Each time the
 * document writes its inner text, SyncBodyWithPages replaces the JQDocumentPage objects in Body
 * with that list, so pages always follow the other body content in list order.
 */
using System.Collections.Generic;
using System.IO;


namespace CALNETEC.HTML.JQuery
{
    [System.Serializable]
    public class JQDocument : HTMLDocument
    {
        private HTMLMetaVariable _metaViewport;
        private HTMLHeadLinkRef _linkRefCustomStyleSheet;
        private HTMLHeadLinkRef _linkRefJQIcons;
        private HTMLHeadLinkRef _linkRefJQueryStyleSheet;
        private HTMLHeadScriptRef _scriptJQuery;
        private HTMLHeadScriptRef _scriptJQueryMobile;
        private List<JQDocumentPage> _pages = new List<JQDocumentPage>();

        /// <summary>
        /// Set by the constructor and the JQMVersion property; FirstPage creates its page for this
        /// version.
        /// </summary>
        private JQMVersion _jqmVersion;

        public JQDocument() : this(false, false)
        {
        }

        /// <summary>
        /// Without a version the document is built for 1.3.1.
        /// </summary>
        public JQDocument(bool yUseSSL, bool yDisableAJAX) : this(yUseSSL, yDisableAJAX, JQMVersion.V1_3_1)
        {
        }



        /// <summary>
        /// Erstellt ein JQuery Mobile Document 
        /// </summary>
        public JQDocument(bool yUseSSL, bool yDisableAJAX, JQMVersion yVersion) : 
            base(true)
        {
            _jqmVersion = yVersion;
            // The protocol applies only to the script sources on code.jquery.com; the stylesheet
            // paths are relative.
            string protocol = "http";
            if (yUseSSL) protocol = "https";

            _metaViewport = new HTMLMetaVariable("viewport", "width=device-width, initial-scale=1");
            // Inserted at position 0 so the viewport setting comes before any head variables
            // already present.
            Head.Variables.Insert(0, _metaViewport);

            _linkRefCustomStyleSheet = new HTMLHeadLinkRef();
            _linkRefCustomStyleSheet.Rel = "stylesheet";
            switch (yVersion)
            {
                case JQMVersion.V1_3_1:
                // Any version not listed falls back to the 1.3.1 theme paths.
                default:
                    _linkRefCustomStyleSheet.HRef = "themes/1.3.1/calnetec.min.css";
                    break;
                case JQMVersion.V1_3_2:
                    _linkRefCustomStyleSheet.HRef = "themes/1.3.2/calnetec.min.css";
                    break;
                case JQMVersion.V1_4_5:
                    _linkRefCustomStyleSheet.HRef = "themes/1.4.5/calnetec.min.css";
                    break;
            }
            Head.Objects.Add(_linkRefCustomStyleSheet);

            // Only 1.4.5 gets the separate icon stylesheet; for other versions _linkRefJQIcons
            // stays null and nothing is added.
            bool importJQrefIconsCSS = false;
            switch (yVersion)
            {
                case JQMVersion.V1_3_1:
                    break;
                case JQMVersion.V1_3_2:
                    break;
                case JQMVersion.V1_4_5:
                    importJQrefIconsCSS = true;
                    break;
            }
            if (importJQrefIconsCSS)
            {
                _linkRefJQIcons = new HTMLHeadLinkRef();
                _linkRefJQIcons.Rel = "stylesheet";
                switch (yVersion)
                {
                    case JQMVersion.V1_3_1:
                        break;
                    case JQMVersion.V1_3_2:
                        break;
                    case JQMVersion.V1_4_5:
                        _linkRefJQIcons.HRef = "themes/1.4.5/jquery.mobile.icons.min.css";
                        break;
                }
                Head.Objects.Add(_linkRefJQIcons);
            }

            _linkRefJQueryStyleSheet = new HTMLHeadLinkRef();
            _linkRefJQueryStyleSheet.Rel = "stylesheet";
            switch (yVersion)
            {
                case JQMVersion.V1_3_1:
                default:
                    _linkRefJQueryStyleSheet.HRef = "themes/jquery.mobile.structure-1.3.1.min.css";
                    break;
                case JQMVersion.V1_3_2:
                    _linkRefJQueryStyleSheet.HRef = "themes/jquery.mobile.structure-1.3.2.min.css";
                    break;
                case JQMVersion.V1_4_5:
                    _linkRefJQueryStyleSheet.HRef = "themes/jquery.mobile.structure-1.4.5.min.css";
                    break;
            }
            Head.Objects.Add(_linkRefJQueryStyleSheet);


            _scriptJQuery = new HTMLHeadScriptRef();
            // The jQuery core script is the same for all three versions.
            _scriptJQuery.SRC = protocol + "://code.jquery.com/jquery-1.11.1.min.js";
            Head.Objects.Add(_scriptJQuery);
            

            //skript einfügen!
            if (yDisableAJAX)
            {
                // jQuery Mobile raises mobileinit while it loads, so this handler has to sit after
                // jQuery, which provides $, and before the jQuery Mobile script added below. This
                // variant switches off both AJAX navigation and hash listening.
                HTMLHeadScriptRef initScript = new HTMLHeadScriptRef();
                initScript.Attributes["type"] = "text/javascript";
                initScript.AddLiteral(" $(document).bind(\"mobileinit\", function () {\r\n$.mobile.ajaxEnabled = false;\r\n$.mobile.hashListeningEnabled = false;\r\n});");
                Head.Objects.Add(initScript);
            }
            else
            {
                // Only hash listening is switched off here; AJAX navigation stays on.
                HTMLHeadScriptRef initScript = new HTMLHeadScriptRef();
                initScript.Attributes["type"] = "text/javascript";
                initScript.AddLiteral(" $(document).bind(\"mobileinit\", function () {\r\n$.mobile.hashListeningEnabled = false;\r\n});");
                Head.Objects.Add(initScript);
            }



            // Added last, after the mobileinit handler is bound.
            _scriptJQueryMobile = new HTMLHeadScriptRef();
            switch (yVersion)
            {
                case JQMVersion.V1_3_1:
                default:
                    _scriptJQueryMobile.SRC = protocol + "://code.jquery.com/mobile/1.3.1/jquery.mobile-1.3.1.min.js";
                    break;
                case JQMVersion.V1_3_2:
                    _scriptJQueryMobile.SRC = protocol + "://code.jquery.com/mobile/1.3.2/jquery.mobile-1.3.2.min.js";
                    break;
                case JQMVersion.V1_4_5:
                    _scriptJQueryMobile.SRC = protocol + "://code.jquery.com/mobile/1.4.5/jquery.mobile-1.4.5.min.js";
                    break;
            }
            Head.Objects.Add(_scriptJQueryMobile);
        }

        public List<JQDocumentPage> Pages
        {
            get {return _pages;}
        }

        public JQDocumentPage FirstPage
        {
            get 
            {
                // A first read on an empty list creates a page for the current _jqmVersion, so
                // FirstPage never returns null.
                if (_pages.Count <= 0) _pages.Add(new JQDocumentPage(_jqmVersion));
                return _pages[0];
            }
        }

        public HTMLMetaVariable MetaViewport
        {
            get { return _metaViewport; }
        }

        public HTMLHeadLinkRef LinkRefCustomStyleSheet
        {
            get { return _linkRefCustomStyleSheet; }
        }

        public HTMLHeadLinkRef LinkRefJQueryStyleSheet
        {
            get { return _linkRefJQueryStyleSheet; }
        }

        public HTMLHeadScriptRef ScriptJQuery
        {
            get { return _scriptJQuery; }
        }

        public HTMLHeadScriptRef ScriptJQueryMobile
        {
            get { return _scriptJQueryMobile; }
        }







        public JQMVersion JQMVersion
        {
            get { return _jqmVersion; }
            // Changing the version afterwards does not touch the head entries built by the
            // constructor; it only affects pages FirstPage creates later.
            set { _jqmVersion = value; }
        }

        protected override void WriteInnerText(TextWriter yWriter)
        {
            // The body is synchronised on every write, so pages added or removed since the last
            // write are reflected and repeated saves do not duplicate them.
            SyncBodyWithPages();
            base.WriteInnerText(yWriter);
        }

        protected override void WriteHeaderContent(TextWriter yWriter)
        {
            base.WriteHeaderContent(yWriter);
        }

        protected override bool WriteDocTypeLiteral()
        {
            return true;
        }

        private void SyncBodyWithPages()
        {
            // Every page object is removed first, including pages that were put into Body
            // directly.
            for (int i=0;i<Body.Objects.Count;i++)
                if (Body.Objects[i] is JQDocumentPage)
                {
                    Body.Objects.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the next object, which shifts into this
                    // slot, from being skipped. Example: Body [P1, X, P2] loses P1 at i=0,
                    // re-checks i=0 and finds X, then removes P2 at i=1, leaving [X].
                    i--;
                }

            // Pages are appended after the remaining body content, in list order.
            foreach (JQDocumentPage page in Pages) Body.Objects.Add(page);
        }
    }
}
