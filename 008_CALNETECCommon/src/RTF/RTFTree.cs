//-------------------------------------------------------------
using System;
using System.Drawing;
using System.Text;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------
    /// <summary>
    /// Liest einen RTF-Text in einen Baum von RTFTreeNode-Knoten. Der RootNode hält als erstes
    /// Kind die äußere Gruppe {\rtf1 ...}.
    /// </summary>
    public class RTFTree
    {
        //--------------------------
        private RTFTreeNode _rootNode = new RTFTreeNode(RTFNodeType.Root, "ROOT", false, 0);
        //--------------------------
        public RTFTree()
        {
        }
        //--------------------------
        public RTFTreeNode RootNode
        {
            // Returns the root built by the latest LoadRtfText call. Each load replaces the
            // object, so a reference taken earlier keeps the old tree. Before any load the root
            // has no children, and GetDocumentInfo then returns empty tables.
            get { return _rootNode; }
        }
        //--------------------------
        /// <summary>
        /// Baut den Baum neu auf. Ergibt 0, wenn die Gruppen ausgeglichen sind, sonst -1; der
        /// Baum enthält dann alles bis zur Stelle des Fehlers. Ein leerer Text oder null ergibt
        /// eine leere Gruppe.
        /// </summary>
        public int LoadRtfText(string yRtfText)
        {
            // A fresh root for each call keeps nodes from an earlier text out of the new tree.
            _rootNode = new RTFTreeNode(RTFNodeType.Root, "ROOT", false, 0);
            // null is read as an empty string, so the loop below sees EOF at once.
            RTFLex lex = new RTFLex(yRtfText ?? "");
            // currentNode is the open group that receives new nodes. GROUP_START descends into the
            // new group and GROUP_END climbs back to its parent.
            RTFTreeNode currentNode = _rootNode;
            int result = 0;

            RTFToken token = lex.NextToken();
            while (token.Type != RTFTokenType.EOF)
            {
                switch (token.Type)
                {
                    case RTFTokenType.GROUP_START:
                        RTFTreeNode groupNode = new RTFTreeNode(RTFNodeType.Group, "GROUP", false, 0);
                        currentNode.AppendChild(groupNode);
                        currentNode = groupNode;
                        break;
                    case RTFTokenType.GROUP_END:
                        // Only the root has no parent, so a '}' at the root closes a group that
                        // was never opened. For "{a}}", the second '}' sets -1 and reading stops
                        // there, keeping "{a}".
                        if (currentNode.ParentNode == null)
                        {
                            // Eine Gruppe wird geschlossen, die nie geöffnet wurde.
                            result = -1;
                        }
                        else
                        {
                            currentNode = currentNode.ParentNode;
                        }
                        break;
                    case RTFTokenType.KEYWORD:
                        // Keyword and control nodes take over the lexer's parameter; for a \'hh
                        // control that is its hex value, e.g. \'e4 gives 228.
                        currentNode.AppendChild(new RTFTreeNode(RTFNodeType.Keyword, token.Key, token.HasParameter, token.Parameter));
                        break;
                    case RTFTokenType.CONTROL:
                        currentNode.AppendChild(new RTFTreeNode(RTFNodeType.Control, token.Key, token.HasParameter, token.Parameter));
                        break;
                    case RTFTokenType.TEXT:
                        // AppendChild merges consecutive text nodes, so "a\{b" ends up as one text
                        // node "a{b".
                        currentNode.AppendChild(new RTFTreeNode(RTFNodeType.Text, token.Key, false, 0));
                        break;
                }
                // Stops reading at the first unbalanced '}'; everything before it stays in the
                // tree.
                if (result != 0) break;
                token = lex.NextToken();
            }

            // Reaching EOF inside a group, e.g. "{\rtf1 x", leaves currentNode on that group and
            // marks the text unbalanced; the partial tree is kept.
            if (currentNode != _rootNode)
            {
                // Nicht alle Gruppen wurden geschlossen.
                result = -1;
            }
            // Guarantees a first child for an empty or null text. For text without braces, the
            // first child is a text or keyword node instead of a group.
            if (_rootNode.FirstChild == null)
            {
                _rootNode.AppendChild(new RTFTreeNode(RTFNodeType.Group, "GROUP", false, 0));
            }
            return result;
        }
        //--------------------------
        /// <summary>
        /// Liest Schrift- und Farbtabelle aus dem Kopf des Dokuments.
        /// </summary>
        public RTFDocumentInfo GetDocumentInfo()
        {
            // Each call builds new tables, so results returned earlier are not touched by a later
            // load.
            RTFFontTable fontTable = new RTFFontTable();
            RTFColorTable colorTable = new RTFColorTable();

            // Only direct sub-groups of the first top-level node are searched; tables nested
            // deeper are not found.
            RTFTreeNode mainGroup = _rootNode.FirstChild;
            if (mainGroup != null)
            {
                foreach (RTFTreeNode node in mainGroup.ChildNodes)
                {
                    // A table group is recognized by its first child, the keyword node "fonttbl"
                    // or "colortbl"; groups without children are skipped.
                    if (node.NodeType != RTFNodeType.Group || node.FirstChild == null) continue;
                    if (node.FirstChild.NodeKey == "fonttbl")
                    {
                        // Several font table groups fill the same table, and a later font number
                        // overwrites an earlier one.
                        ReadFontTable(node, fontTable);
                    }
                    else if (node.FirstChild.NodeKey == "colortbl")
                    {
                        ReadColorTable(node, colorTable);
                    }
                }
            }
            return new RTFDocumentInfo(fontTable, colorTable);
        }
        //--------------------------
        /// <summary>
        /// Einträge stehen entweder in eigenen Gruppen {\f0\fswiss Arial;} oder hintereinander
        /// \f0 Arial;\f1 Times;. Untergruppen eines Eintrags ({\*\panose ...}) werden übergangen.
        /// </summary>
        private static void ReadFontTable(RTFTreeNode yFontTableGroup, RTFFontTable yFontTable)
        {
            // One reader spans all flat entries, since a flat entry may be split over several
            // nodes (e.g. a name containing \'hh). Each braced entry gets its own reader instead.
            FontEntryReader flatReader = new FontEntryReader(yFontTable);
            foreach (RTFTreeNode node in yFontTableGroup.ChildNodes)
            {
                if (node.NodeType == RTFNodeType.Group)
                {
                    FontEntryReader groupReader = new FontEntryReader(yFontTable);
                    foreach (RTFTreeNode entryNode in node.ChildNodes)
                    {
                        // Sub-groups inside an entry reach Read, which has no Group case, so they
                        // are ignored.
                        groupReader.Read(entryNode);
                    }
                    groupReader.Finish();
                }
                else
                {
                    // The leading "fonttbl" keyword passes through here too and is ignored,
                    // because its key is not "f".
                    flatReader.Read(node);
                }
            }
            // Stores a last flat entry that has no closing semicolon.
            flatReader.Finish();
        }
        //--------------------------
        private class FontEntryReader
        {
            private readonly RTFFontTable _fontTable;
            /// <summary>
            /// -1 until an \fN keyword is read; Finish resets it, so an entry without a number is
            /// not stored.
            /// </summary>
            private int _index = -1;
            /// <summary>
            /// Collects the name pieces of the current entry until a semicolon or Finish.
            /// </summary>
            private readonly StringBuilder _name = new StringBuilder();

            public FontEntryReader(RTFFontTable yFontTable)
            {
                _fontTable = yFontTable;
            }

            public void Read(RTFTreeNode yNode)
            {
                switch (yNode.NodeType)
                {
                    case RTFNodeType.Keyword:
                        // Only the bare keyword "f" with a number sets the font number. \fswiss,
                        // \fcharset0 and \fprq2 have other keys and are skipped.
                        if (yNode.NodeKey == "f" && yNode.HasParameter)
                        {
                            _index = yNode.Parameter;
                        }
                        break;
                    case RTFNodeType.Control:
                        if (yNode.NodeKey == "'")
                        {
                            // The byte value is used directly as the character code without a code
                            // page: \'e4 (228) becomes char 228.
                            _name.Append((char)yNode.Parameter);
                        }
                        break;
                    case RTFNodeType.Text:
                        string text = yNode.NodeKey;
                        // Trace for text "Arial;" after \f0: "Arial" is appended, Finish stores
                        // font 0, and the empty rest starts the next entry.
                        int semicolon = text.IndexOf(';');
                        while (semicolon >= 0)
                        {
                            // Das Semikolon beendet den Eintrag.
                            _name.Append(text.Substring(0, semicolon));
                            // Finish resets the number to -1, so text after the semicolon is
                            // stored only if a new \fN follows before the next semicolon.
                            Finish();
                            text = text.Substring(semicolon + 1);
                            semicolon = text.IndexOf(';');
                        }
                        _name.Append(text);
                        break;
                }
            }

            public void Finish()
            {
                // Trimming drops blanks around the name, e.g. extra spaces between \fN and the
                // name.
                string name = _name.ToString().Trim();
                // Entries without a number or with an empty name are dropped, e.g. the empty rest
                // after the last semicolon.
                if (_index >= 0 && name != "")
                {
                    _fontTable.Set(_index, new RTFFont(name));
                }
                // Reset in every case so the same reader can collect the next entry.
                _index = -1;
                _name.Length = 0;
            }
        }
        //--------------------------
        /// <summary>
        /// {\colortbl;\red255\green0\blue0;...}: jedes Semikolon schließt eine Farbe ab, die
        /// Nummern zählen ab 0. Ein Eintrag ohne \red, \green und \blue ("auto") kommt nicht in
        /// die Tabelle.
        /// </summary>
        private static void ReadColorTable(RTFTreeNode yColorTableGroup, RTFColorTable yColorTable)
        {
            // index counts the semicolons seen. In "{\colortbl;\red255\green0\blue0;}" the leading
            // ";" moves it to 1 without storing anything, so red is stored as number 1.
            int index = 0;
            // Components missing from an entry stay 0: "\red255;" yields (255, 0, 0).
            int red = 0, green = 0, blue = 0;
            bool hasComponent = false;
            // Components after the last semicolon are never stored.
            foreach (RTFTreeNode node in yColorTableGroup.ChildNodes)
            {
                if (node.NodeType == RTFNodeType.Keyword)
                {
                    switch (node.NodeKey)
                    {
                        // A keyword without a number has Parameter 0, so \red alone still counts
                        // as a component with value 0.
                        case "red": red = node.Parameter; hasComponent = true; break;
                        case "green": green = node.Parameter; hasComponent = true; break;
                        case "blue": blue = node.Parameter; hasComponent = true; break;
                    }
                }
                else if (node.NodeType == RTFNodeType.Text)
                {
                    // A merged text node may hold several semicolons, e.g. ";;", and each one
                    // closes an entry and advances the number.
                    foreach (char c in node.NodeKey)
                    {
                        if (c != ';') continue;
                        // An entry with no component leaves its number absent from the table, so
                        // ContainsKey returns false for it.
                        if (hasComponent)
                        {
                            yColorTable.Set(index, Color.FromArgb(Clip(red), Clip(green), Clip(blue)));
                        }
                        index++;
                        red = green = blue = 0;
                        hasComponent = false;
                    }
                }
            }
        }
        //--------------------------
        private static int Clip(int yValue)
        {
            // Clamps to 0..255 so Color.FromArgb does not throw for out-of-range values: 300
            // becomes 255 and -5 becomes 0.
            return Math.Max(0, Math.Min(255, yValue));
        }
        //--------------------------
    }
    //--------------------------
    /// <summary>
    /// Ein Token des RTFLex.
    /// </summary>
    internal class RTFToken
    {
        /// <summary>
        /// HasParameter and Parameter stay false and 0 unless the lexer sets them after
        /// construction.
        /// </summary>
        public RTFTokenType Type = RTFTokenType.NONE;
        public string Key = "";
        public bool HasParameter;
        public int Parameter;

        public RTFToken(RTFTokenType yType, string yKey)
        {
            Type = yType;
            Key = yKey;
        }
    }
    //--------------------------
    /// <summary>
    /// Zerlegt einen RTF-Text in Tokens. Zeilenumbrüche im Quelltext zählen nicht als Text;
    /// \\, \{ und \} ergeben Text, \'hh ein Steuerzeichen "'" mit dem Hexwert als Parameter.
    /// </summary>
    internal class RTFLex
    {
        //--------------------------
        private readonly string _text;
        /// <summary>
        /// Only moves forward; each NextToken call consumes one token, and once the end is reached
        /// every further call returns EOF.
        /// </summary>
        private int _pos;
        //--------------------------
        public RTFLex(string yText)
        {
            _text = yText;
        }
        //--------------------------
        public RTFToken NextToken()
        {
            // Line breaks are skipped before every token, and text runs stop at them, so no text
            // token contains CR or LF.
            while (_pos < _text.Length && (_text[_pos] == '\r' || _text[_pos] == '\n'))
            {
                _pos++;
            }
            if (_pos >= _text.Length)
            {
                return new RTFToken(RTFTokenType.EOF, "");
            }

            char c = _text[_pos];
            if (c == '{')
            {
                _pos++;
                return new RTFToken(RTFTokenType.GROUP_START, "{");
            }
            if (c == '}')
            {
                _pos++;
                return new RTFToken(RTFTokenType.GROUP_END, "}");
            }
            if (c == '\\')
            {
                return ReadControl();
            }

            int start = _pos;
            // The first character is neither a brace, a backslash nor a line break, so the run has
            // at least one character.
            while (_pos < _text.Length && "{}\\\r\n".IndexOf(_text[_pos]) < 0)
            {
                _pos++;
            }
            return new RTFToken(RTFTokenType.TEXT, _text.Substring(start, _pos - start));
        }
        //--------------------------
        private RTFToken ReadControl()
        {
            // Backslash überspringen
            _pos++;
            // A trailing lone backslash ends the input as EOF.
            if (_pos >= _text.Length)
            {
                return new RTFToken(RTFTokenType.EOF, "");
            }

            char c = _text[_pos];
            if (!IsAsciiLetter(c))
            {
                _pos++;
                // Escaped \\, \{ and \} become one-character text, which AppendChild then joins
                // with neighbouring text.
                if (c == '\\' || c == '{' || c == '}')
                {
                    return new RTFToken(RTFTokenType.TEXT, c.ToString());
                }
                // Only the one CR or LF right after the backslash is consumed; a following LF is
                // skipped by the next NextToken call.
                if (c == '\r' || c == '\n')
                {
                    // Ein Backslash vor dem Zeilenende steht für \par.
                    return new RTFToken(RTFTokenType.KEYWORD, "par");
                }
                // Any other symbol, such as \~ or \*, becomes a control with that character as key
                // and no parameter.
                RTFToken control = new RTFToken(RTFTokenType.CONTROL, c.ToString());
                if (c == '\'')
                {
                    // Up to two characters are taken, fewer at the end of the text. They are
                    // consumed even if they are not hex, and the control then has no parameter.
                    int end = Math.Min(_pos + 2, _text.Length);
                    int value;
                    if (int.TryParse(_text.Substring(_pos, end - _pos), System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        control.HasParameter = true;
                        control.Parameter = value;
                    }
                    _pos = end;
                }
                return control;
            }

            int keyStart = _pos;
            // Only ASCII letters form a keyword name; any other character ends it.
            while (_pos < _text.Length && IsAsciiLetter(_text[_pos]))
            {
                _pos++;
            }
            RTFToken keyword = new RTFToken(RTFTokenType.KEYWORD, _text.Substring(keyStart, _pos - keyStart));

            int paramStart = _pos;
            if (_pos < _text.Length && _text[_pos] == '-')
            {
                _pos++;
            }
            while (_pos < _text.Length && char.IsDigit(_text[_pos]))
            {
                _pos++;
            }
            int parameter;
            // A number too large for int fails TryParse just like a lone '-', so the position is
            // reset and the digits are read as text afterwards. "\fs99999999999" gives keyword
            // "fs" without a parameter, followed by text "99999999999".
            if (_pos > paramStart && int.TryParse(_text.Substring(paramStart, _pos - paramStart),
                System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out parameter))
            {
                keyword.HasParameter = true;
                keyword.Parameter = parameter;
            }
            else
            {
                // Ein einzelnes '-' ohne Ziffern gehört nicht zum Schlüsselwort.
                _pos = paramStart;
            }

            // Ein Leerzeichen hinter dem Schlüsselwort trennt es nur ab und ist kein Text.
            if (_pos < _text.Length && _text[_pos] == ' ')
            {
                // Only one space is consumed; "\b  x" still leaves the text " x".
                _pos++;
            }

            // N counts characters of the string after the delimiter space. The skip is clamped to
            // the text end, and \bin0 or a negative N skips nothing.
            if (keyword.Key == "bin" && keyword.HasParameter && keyword.Parameter > 0)
            {
                // Binärdaten hinter \binN werden übersprungen.
                _pos = Math.Min(_pos + keyword.Parameter, _text.Length);
            }
            return keyword;
        }
        //--------------------------
        private static bool IsAsciiLetter(char yChar)
        {
            return (yChar >= 'a' && yChar <= 'z') || (yChar >= 'A' && yChar <= 'Z');
        }
        //--------------------------
    }
    //--------------------------
}
//-------------------------------------------------------------
