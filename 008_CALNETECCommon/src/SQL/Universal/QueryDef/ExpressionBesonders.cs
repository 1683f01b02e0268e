/*
 * Builds parts of a query-definition tree that render to SQL text: a format string filled in with
 * child expressions, children chained by an operator, UPPER over one child, and a list of literal
 * values. It also holds helpers that rank table lock hints against transaction isolation levels,
 * and the description of a join. The calculated and operation expressions pass each tree-wide call
 * (alias lookup, alias renaming, standard table name, capabilities, Where text, debug text, XML)
 * to their children and combine the results, so a caller works on the whole tree from its root. A
 * join definition owns a parameter collection into which the parameters of its sub-joins,
 * condition, sub-query and function table are hooked as sub-collections. It asks its parent
 * collection for its effective lock hints, and its alias and text methods recurse through nested
 * sub-joins.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{

    #region CalculatedExpression
    /// <summary>
    /// Stellt eine Ausdrucks bereit in dem ein Format ({0},{1}) mit den anderen Ausdrücken berechnet wird.
    /// </summary>
    [Serializable]
    public class UMQDCalculatedExpression : UMQDExpressionBase
    {

        #region Variablen
        /// <summary>
        /// Composite format whose placeholder {n} is replaced by the rendering of
        /// _usedExpressions[n]. With the defaults, an empty format and no children, both text
        /// methods return an empty string.
        /// </summary>
        string _calcFormatString = "";
        /// <summary>
        /// Child expressions in placeholder order: position in this array is the index used in the
        /// format string.
        /// </summary>
        UMQDExpressionBase[] _usedExpressions = new UMQDExpressionBase[0];
        #endregion

        #region Standards
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDCalculatedExpression()
        {
        }
        #region DependsOnAlias()
        /// <summary>
        /// Returns true as soon as any child depends on the alias. With no children the result is
        /// false.
        /// </summary>
        public override bool DependsOnAlias(string yAlias)
        {
            foreach (UMQDExpressionBase ex in _usedExpressions)
            {
                if (ex.DependsOnAlias(yAlias))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region ShiftAliase()
        public override void ShiftAliase(Hashtable yNewByOldKey)
        {
            foreach (UMQDExpressionBase ex in _usedExpressions)
            {
                ex.ShiftAliase(yNewByOldKey);
            }
        }
        #endregion
        #region GetUsedAliase()
        /// <summary>
        /// Folds each child's alias array into the result with CombineAliases, starting from an
        /// empty array, so no children gives an empty array.
        /// </summary>
        public override string[] GetUsedAliase()
        {
            string[] rv = new string[] { };
            foreach (UMQDExpressionBase ex in _usedExpressions)
            {
                rv = UMQDConditionBase.CombineAliases(rv, ex.GetUsedAliase());
            }
            return rv;
        }
        #endregion

        /// <summary>
        /// Copies this expression's Capabilities onto every child, so the whole subtree renders
        /// with the same settings as its root.
        /// </summary>
        protected override void OnCapabilitiesChanged()
        {
            if (_usedExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _usedExpressions)
                {
                    ex.Capabilities = this.Capabilities;
                }

            }
        }
        #endregion
        #region Special Constructor
        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="yCalculationFormatString">Format nach dem die Berechnung stattfindet. {0}, {1} werden durch die abzufragenden Felder ersetzt.</param>
        public UMQDCalculatedExpression(
            string yCalculationFormatString,
            params UMQDExpressionBase[] yExpressions)
        {
            // The array is kept as passed, and its order fixes the placeholder indices. Example:
            // format "{0} * {1}" with expressions for Menge and Preis renders Menge's text, then "
            // * ", then Preis's text.
            _calcFormatString = yCalculationFormatString;
            _usedExpressions = yExpressions;
        }
        #endregion
        #endregion

        #region SetStandardTableName
        /// <summary>
        /// Only forwarded to the children; this expression has no table reference of its own.
        /// </summary>
        public override void SetStandardTableName(string yTableName)
        {
            if (_usedExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _usedExpressions)
                {
                    ex.SetStandardTableName(yTableName);
                }
            }
        }
        #endregion
        #region ToDebugString
        /// <summary>
        /// Gibt einen Debug-String ohne vorherige Quotes.
        /// </summary>
        public override string GetDebugString(int yIndentLevel)
        {
            List<string> innerStrings = new List<string>();
            if (_usedExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _usedExpressions)
                {
                    // The indent level is handed to each child unchanged; only the format decides
                    // the layout.
                    innerStrings.Add(ex.GetDebugString(yIndentLevel));
                }
            }
            // string.Format throws a FormatException if the format names an index at or beyond the
            // number of children, for example "{2}" with two children.
            return string.Format(this._calcFormatString, innerStrings.ToArray());
        }
        #endregion
        #region ToWhereSyntax
        /// <summary>
        /// Erstellt die Repräsentation für die Where-Syntax
        /// </summary>
        public override string ToWhereSyntax()
        {
            List<string> innerStrings = new List<string>();
            if (_usedExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _usedExpressions)
                {
                    innerStrings.Add(ex.ToWhereSyntax());
                }
            }
            // Each child renders its own Where text first, then the texts fill the placeholders.
            // Example: format "ISNULL({0}, 0)" with one child rendering X gives "ISNULL(X, 0)".
            return string.Format(this._calcFormatString, innerStrings.ToArray());
        }
        #endregion

        #region Xml Funktionen
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // The base class writes its common data first. Each child then gets its own
            // "UsedExpression" sub-node, and the format string goes into the CalcFormatString
            // attribute.
            base.WriteToXmlNode(yNode, yDocument);
            if (_usedExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _usedExpressions)
                {
                    XmlNode innerNode = XmlHelper.CreateSubNode("UsedExpression", yNode, yDocument);
                    ex.WriteToXmlNode(innerNode, yDocument);
                }
            }
            XmlHelper.SetAttributeValue("CalcFormatString", this._calcFormatString, yNode, yDocument);
        }

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // Only children named "UsedExpression" are read; other child nodes are skipped. Their
            // document order becomes the placeholder order, so it must match the order written.
            List<UMQDExpressionBase> usedEx = new List<UMQDExpressionBase>();
            foreach (XmlNode innerNode in yNode.ChildNodes)
            {
                if (innerNode.LocalName == "UsedExpression")
                {
                    UMQDExpressionBase innerEx = UMQDExpressionBase.CreateFromXmlNode(innerNode);
                    usedEx.Add(innerEx);
                }
            }
            _usedExpressions = usedEx.ToArray();
            // A missing CalcFormatString attribute yields an empty format, which renders as an
            // empty string.
            this._calcFormatString = XmlHelper.GetAttributeValue("CalcFormatString", "", yNode);
        }

        #endregion

        #region Properties
        public UMQDExpressionBase[] UsedExpressions
        {
            // Returns the internal array itself, so changes made through it change this
            // expression.
            get { return this._usedExpressions; }
        }

        #endregion

    }
    #endregion

    #region OperationExpression
    /// <summary>
    /// Stellt einen Ausdruck bereit in dem mehrere Ausdrücke mit einem Operator verknüpft werden.
    /// </summary>
    [Serializable]
    public class UMQDOperationExpression : UMQDExpressionBase
    {

        #region Variablen
        /// <summary>
        /// Operator text placed, padded by one space on each side, between consecutive children,
        /// for example "+", "AND" or "OR".
        /// </summary>
        string _operation = "";
        /// <summary>
        /// Operands in output order. An empty array renders as "()".
        /// </summary>
        UMQDExpressionBase[] _innerExpressions = new UMQDExpressionBase[0];
        #endregion

        #region Standards
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDOperationExpression()
        {
        }
        #region DependsOnAlias()
        /// <summary>
        /// True as soon as any operand depends on the alias; false with no operands.
        /// </summary>
        public override bool DependsOnAlias(string yAlias)
        {
            foreach (UMQDExpressionBase ex in _innerExpressions)
            {
                if (ex.DependsOnAlias(yAlias))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region ShiftAliase()
        public override void ShiftAliase(Hashtable yNewByOldKey)
        {
            foreach (UMQDExpressionBase ex in _innerExpressions)
            {
                ex.ShiftAliase(yNewByOldKey);
            }
        }
        #endregion
        #region GetUsedAliase()
        /// <summary>
        /// Collects the aliases of all operands with CombineAliases, starting from an empty array.
        /// </summary>
        public override string[] GetUsedAliase()
        {
            string[] rv = new string[] { };
            foreach (UMQDExpressionBase ex in _innerExpressions)
            {
                rv = UMQDConditionBase.CombineAliases(rv, ex.GetUsedAliase());
            }
            return rv;
        }
        #endregion

        /// <summary>
        /// Pushes this expression's Capabilities down to every operand so the subtree renders
        /// consistently.
        /// </summary>
        protected override void OnCapabilitiesChanged()
        {
            if (_innerExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _innerExpressions)
                {
                    ex.Capabilities = this.Capabilities;
                }

            }
        }
        #endregion
        #region Special Constructor
        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="yOperation">Operator, mit dem die Ausdrücke verknüpft werden.</param>
        public UMQDOperationExpression(
            string yOperation,
            params UMQDExpressionBase[] yExpressions)
        {
            _operation = yOperation;
            // The params array is stored as given. Its order is the order in which the operands
            // are joined.
            _innerExpressions = yExpressions;
        }
        #endregion
        #endregion

        #region SetStandardTableName
        public override void SetStandardTableName(string yTableName)
        {
            if (_innerExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _innerExpressions)
                {
                    ex.SetStandardTableName(yTableName);
                }
            }
        }
        #endregion
        #region ToDebugString
        /// <summary>
        /// Gibt einen Debug-String ohne vorherige Quotes.
        /// </summary>
        public override string GetDebugString(int yIndentLevel)
        {
            StringBuilder innerStrings = new StringBuilder();
            if (_innerExpressions != null)
            {
                // The flag keeps the operator off the front: it is written before every operand
                // except the first. Example: "+" with A, B, C gives "A + B + C".
                bool on1 = true;
                foreach (UMQDExpressionBase ex in _innerExpressions)
                {
                    if (!on1)
                    {
                        innerStrings.AppendFormat(" {0} ", _operation);
                    }
                    else
                    {
                        on1 = false;
                    }
                    // Operands get the same indent level as this expression.
                    innerStrings.Append(ex.GetDebugString(yIndentLevel));
                }
            }
            // The debug form is wrapped in parentheses like the Where form below, so a nested
            // operation keeps its grouping.
            return "(" + innerStrings.ToString() + ")";
        }
        #endregion
        #region ToWhereSyntax
        /// <summary>
        /// Erstellt die Repräsentation für die Where-Syntax
        /// </summary>
        public override string ToWhereSyntax()
        {
            StringBuilder innerStrings = new StringBuilder();
            if (_innerExpressions != null)
            {
                // Same first-operand flag as the debug form. Example: "AND" with X and Y gives "(X
                // AND Y)", and a single operand X gives "(X)".
                bool on1 = true;
                foreach (UMQDExpressionBase ex in _innerExpressions)
                {
                    if (!on1)
                    {
                        innerStrings.AppendFormat(" {0} ", _operation);
                    }
                    else
                    {
                        on1 = false;
                    }
                    innerStrings.Append(ex.ToWhereSyntax());
                }
            }
            // The outer parentheses make the operator chain safe to nest inside another operation
            // or a calculated format.
            return "(" + innerStrings.ToString() + ")";
        }
        #endregion

        #region Xml Funktionen
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // After the base data, each operand is written into its own "InnerExpression"
            // sub-node, in order, and the operator into the Operation attribute.
            base.WriteToXmlNode(yNode, yDocument);
            if (_innerExpressions != null)
            {
                foreach (UMQDExpressionBase ex in _innerExpressions)
                {
                    XmlNode innerNode = XmlHelper.CreateSubNode("InnerExpression", yNode, yDocument);
                    ex.WriteToXmlNode(innerNode, yDocument);
                }
            }
            XmlHelper.SetAttributeValue("Operation", this._operation, yNode, yDocument);
        }

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            ArrayList innerEx = new ArrayList();
            // Only "InnerExpression" children are turned back into operands, in document order,
            // which restores the operand order that was written.
            foreach (XmlNode innerNode in yNode.ChildNodes)
            {
                if (innerNode.LocalName == "InnerExpression")
                {
                    UMQDExpressionBase innerEx1 = UMQDExpressionBase.CreateFromXmlNode(innerNode);
                    innerEx.Add(innerEx1);
                }
            }
            // ArrayList.ToArray with the element type builds a typed array, so the "as" cast
            // yields a UMQDExpressionBase[].
            _innerExpressions = innerEx.ToArray(typeof(UMQDExpressionBase)) as UMQDExpressionBase[];
            // A missing Operation attribute gives an empty operator, so operands are joined by two
            // spaces.
            this._operation = XmlHelper.GetAttributeValue("Operation", "", yNode);
        }

        #endregion

        #region Properties
        public UMQDExpressionBase[] InnerExpressions
        {
            // Returns the internal array itself, not a copy.
            get { return this._innerExpressions; }
        }

        #endregion

    }
    #endregion

    #region UpperExpression
    /// <summary>
    /// Stellt einen Ausdruck bereit, der den inneren Ausdruck in Großbuchstaben umwandelt (UPPER).
    /// </summary>
    [Serializable]
    public sealed class UMQDUpperExpression : UMQDFunctionExpression
    {
        #region Standards
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDUpperExpression()
        {
        }

        /// <summary>
        /// Hands the function name "UPPER" and a one-element argument array to
        /// UMQDFunctionExpression, which does the rendering and the tree-wide calls.
        /// </summary>
        public UMQDUpperExpression(UMQDExpressionBase yInnerExpression)
            : base("UPPER", new UMQDExpressionBase[] { yInnerExpression })
        {

        }
        #endregion
    }
    #endregion

    #region ListExpression
    /// <summary>
    /// Stellt eine Liste von Werten bereit, die z.B. im IN Statement verwendet werden.
    /// </summary>
    [Serializable]
    public class UMQDListExpression : UMQDExpressionBase
    {
        /// <summary>
        /// Builds a numeric IN-list from enum values. The constraints cannot restrict T to enums,
        /// so each value is checked at run time.
        /// </summary>
        public static UMQDListExpression FromEnumListe<T>(IEnumerable<T> yWerte)
            where T : struct, IComparable, IFormattable, IConvertible // Wir können keinen Enum-Constraint nehmen, deswegen prüfen wir zur Laufzeit
        {
            List<int> listeWerte = new List<int>();

            foreach (T enumInstanz in yWerte)
            {
                object enumInstanzObj = enumInstanz;
                // Values that are not enums are skipped without error, so a list of plain numbers
                // gives an empty list expression.
                if (enumInstanzObj is System.Enum)
                {
                    // Unboxing to int works only for enums whose underlying type is int. Enums
                    // based on other integer types throw InvalidCastException here.
                    int wert = (int)enumInstanzObj;
                    listeWerte.Add(wert);
                }
            }

            return new UMQDListExpression(listeWerte.ToArray());
        }

        #region Variablen
        /// <summary>
        /// Literal SQL texts, already quoted where needed, that are written out verbatim between
        /// the commas.
        /// </summary>
        string[] _listenWerte = new string[] { };
        #endregion

        #region Standards
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDListExpression()
        {
        }
        #region DependsOnAlias()
        /// <summary>
        /// Literal values never reference a table alias, so this is always false.
        /// </summary>
        public override bool DependsOnAlias(string yAlias)
        {
            return false;
        }
        #endregion
        #region GetUsedAliase()
        /// <summary>
        /// A literal list contributes no aliases.
        /// </summary>
        public override string[] GetUsedAliase()
        {
            return new string[] { };
        }
        #endregion
        #region ShiftAliase()
        /// <summary>
        /// No aliases to rename, so this does nothing.
        /// </summary>
        public override void ShiftAliase(Hashtable yNewByOldKey)
        { }
        #endregion
        #endregion

        #region Special Constructor
        #region Constructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDListExpression(bool yHullWithQuotes, params string[] yListenWerte)
        {
            // The field holds the array passed in, so quoting below rewrites the caller's array
            // elements in place.
            _listenWerte = yListenWerte;
            if (yHullWithQuotes)
            {
                for (int i = 0; i < _listenWerte.Length; i++)
                {
                    // Each value is wrapped in single quotes with inner quotes doubled; null
                    // becomes an empty string first. Example: O'Brien becomes 'O''Brien', and null
                    // becomes ''.
                    _listenWerte[i] = string.Format("'{0}'", (_listenWerte[i] ?? "").Replace("'", "''"));
                }
            }
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDListExpression(params string[] yListenWerte) : this(false, yListenWerte) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDListExpression(params Guid[] yListenWerte)
        {
            ArrayList listenArray = new ArrayList();
            foreach (Guid guid in yListenWerte)
            {
                // Format "B" gives the 32 hex digits with hyphens inside braces, and the result is
                // wrapped in single quotes for SQL.
                listenArray.Add("\'" + guid.ToString("B") + "\'");
            }
            _listenWerte = listenArray.ToArray(typeof(string)) as string[];

        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDListExpression(params int[] yListenWerte)
        {
            ArrayList listenArray = new ArrayList();
            foreach (int wert in yListenWerte)
            {
                // Numbers are written unquoted.
                listenArray.Add(wert.ToString());
            }
            _listenWerte = listenArray.ToArray(typeof(string)) as string[];

        }
        #endregion
        #endregion

        #region SetStandardTableName
        /// <summary>
        /// Literal values have no table reference, so the standard table name is ignored.
        /// </summary>
        public override void SetStandardTableName(string yTableName)
        {
        }
        #endregion
        #region ToDebugString
        /// <summary>
        /// Gibt einen Debug-String ohne vorherige Quotes.
        /// </summary>
        public override string GetDebugString(int yIndentLevel)
        {
            // The debug text is the same as the SQL text; the indent level is not used.
            return this.ToWhereSyntax();
        }
        #endregion

        protected override void OnCapabilitiesChanged()
        {
            //Wir haben keine Parameter oder Unterkollektionen.
        }
        #region ToWhereSyntax
        /// <summary>
        /// Erstellt die Repräsentation als Array Expression
        /// </summary>
        public override string ToWhereSyntax()
        {
            // Joins the stored literals with CommaSeparated.GetList and wraps them in parentheses,
            // the form an IN operand needs.
            return "(" + CommaSeparated.GetList(_listenWerte) + ")";
        }
        #endregion

        #region Xml Funktionen
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            // Stores the count in ListeCount and each value in its own attribute ListenWert0,
            // ListenWert1 and so on. The values are stored already quoted, so reading them back
            // needs no requoting.
            XmlHelper.SetAttributeValue("ListeCount", _listenWerte.Length, yNode, yDocument);
            for (int i = 0; i < _listenWerte.Length; i++)
            {
                XmlHelper.SetAttributeValue("ListenWert" + i.ToString(), _listenWerte[i], yNode, yDocument);
            }
        }

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // A missing ListeCount reads as 0 and gives an empty list. A missing ListenWert
            // attribute within the count comes back as an empty string.
            int counter = XmlHelper.GetAttributeValue("ListeCount", 0, yNode);
            ArrayList listenArray = new ArrayList();
            for (int i = 0; i < counter; i++)
            {
                string guid = XmlHelper.GetAttributeValue("ListenWert" + i.ToString(), "", yNode);
                listenArray.Add(guid);
            }
            _listenWerte = listenArray.ToArray(typeof(string)) as string[];
        }

        #endregion
    }
    #endregion

    #region UMQDTableLockHintHelper
    /// <summary>
    /// Compares table lock hints with each other and with transaction isolation levels by their
    /// integer values.
    /// </summary>
    public class UMQDTableLockHintHelper
    {
        /// <summary>
        /// True only when the isolation level ranks strictly above the table hint's integer value.
        /// </summary>
        public static bool TransactionIsStronger(UMQDTableLockHint yTableHint, System.Data.IsolationLevel yLevel)
        {
            //Wir wandeln die Hinweise Beide in Zahlen um und schauen dann ob die Transaktion stärker ist.
            int intVersionTransaction = 0;
            // Maps the isolation level onto a scale of 0 to 4. Levels not listed, such as
            // Snapshot, keep the initial 0, the same as Unspecified and Chaos.
            switch (yLevel)
            {
                case System.Data.IsolationLevel.Unspecified:
                case System.Data.IsolationLevel.Chaos:
                    intVersionTransaction = 0;
                    break;
                case System.Data.IsolationLevel.ReadUncommitted:
                    intVersionTransaction = 1;
                    break;
                case System.Data.IsolationLevel.ReadCommitted:
                    intVersionTransaction = 2;
                    break;
                case System.Data.IsolationLevel.RepeatableRead:
                    intVersionTransaction = 3;
                    break;
                case System.Data.IsolationLevel.Serializable:
                    intVersionTransaction = 4;
                    break;
            }
            // The hint is compared by its raw enum number, so the comparison only makes sense as
            // far as those numbers line up with the 0 to 4 scale above.
            int intVersionTable = (int)yTableHint;

            // Strict comparison: a level and a hint with the same number give false here and in
            // TableHintIsStronger. Example: ReadCommitted maps to 2, so this is true only for
            // hints numbered below 2.
            return intVersionTransaction > intVersionTable;
        }

        /// <summary>
        /// Mirror of TransactionIsStronger with the same mapping: true only when the hint's number
        /// is strictly greater than the level's rank.
        /// </summary>
        public static bool TableHintIsStronger(UMQDTableLockHint yTableHint, System.Data.IsolationLevel yLevel)
        {
            //Wir wandeln die Hinweise Beide in Zahlen um und schauen dann ob die TableHints stärker sind.
            int intVersionTransaction = 0;
            switch (yLevel)
            {
                case System.Data.IsolationLevel.Unspecified:
                case System.Data.IsolationLevel.Chaos:
                    intVersionTransaction = 0;
                    break;
                case System.Data.IsolationLevel.ReadUncommitted:
                    intVersionTransaction = 1;
                    break;
                case System.Data.IsolationLevel.ReadCommitted:
                    intVersionTransaction = 2;
                    break;
                case System.Data.IsolationLevel.RepeatableRead:
                    intVersionTransaction = 3;
                    break;
                case System.Data.IsolationLevel.Serializable:
                    intVersionTransaction = 4;
                    break;
            }
            int intVersionTable = (int)yTableHint;

            return intVersionTable > intVersionTransaction;
        }

        /// <summary>
        /// Returns the keyword for a table hint. Minimal and any value not listed give an empty
        /// string.
        /// </summary>
        public static string GetTableHintText(UMQDTableLockHint yHint)
        {
            switch (yHint)
            {
                case UMQDTableLockHint.Minimal:
                    return "";
                case UMQDTableLockHint.ReadUncommitted:
                    return "READUNCOMMITTED";
                case UMQDTableLockHint.ReadCommitted:
                    return "READCOMMITTED";
                case UMQDTableLockHint.RepeatableRead:
                    return "REPEATABLEREAD";
                case UMQDTableLockHint.Serializable:
                    return "SERIALIZABLE";
                case UMQDTableLockHint.XLock:
                    return "XLOCK";
            }
            return "";
        }

        /// <summary>
        /// All four comparisons use the hints' integer values and are strict, so equal hints give
        /// false in each. LeftIsStronger matches RightIsWeaker, and LeftIsWeaker matches
        /// RightIsStronger.
        /// </summary>
        public static bool LeftIsStronger(UMQDTableLockHint yHintLeft, UMQDTableLockHint yHintRight)
        {
            return ((int)yHintLeft) > ((int)yHintRight);
        }
        public static bool LeftIsWeaker(UMQDTableLockHint yHintLeft, UMQDTableLockHint yHintRight)
        {
            return ((int)yHintLeft) < ((int)yHintRight);
        }
        public static bool RightIsStronger(UMQDTableLockHint yHintLeft, UMQDTableLockHint yHintRight)
        {
            return ((int)yHintRight) > ((int)yHintLeft);
        }
        public static bool RightIsWeaker(UMQDTableLockHint yHintLeft, UMQDTableLockHint yHintRight)
        {
            return ((int)yHintRight) < ((int)yHintLeft);
        }
    }
    #endregion


    #region UMQDJoinedFunctionBasedTable
    /// <summary>
    /// Objekt das beschreibt wie ein Join auf eine Funktion funktioniert.
    /// </summary>
    [Serializable]
    public abstract class UMQDJoinedFunctionBasedTable
    {
        #region Variablen
        /// <summary>
        /// Name of the function being joined. It is set only through the constructor and exposed
        /// read-only.
        /// </summary>
        string _functionName = "";
        /// <summary>
        /// Parameters of the function call. A join definition hooks this collection into its own
        /// Parameters when this object is assigned as its FunctionBasedTable.
        /// </summary>
        UMQDParameterCollection _parameters = new UMQDParameterCollection();
        #endregion

        #region Standards
        /// <summary>
        /// Private, so a derived class cannot skip the function name and must go through the
        /// protected constructor.
        /// </summary>
        private UMQDJoinedFunctionBasedTable(){}
        protected UMQDJoinedFunctionBasedTable(string yFunctionName):this()
        {
            this._functionName = yFunctionName;
        }
        #endregion

        #region GetFromSyntax()
        /// <summary>
        /// Gibt den Table-Ausdruck zurück.
        /// Muss von Vererbten Klassen implementiert werden können.
        /// </summary>
        public abstract string GetTableExpressionSyntax();
        #endregion

        #region Properties
        /// <summary>
        /// Derived classes use this, together with Parameters, when building
        /// GetTableExpressionSyntax.
        /// </summary>
        public string FunctionName
        {
            get
            {
                return this._functionName;

            }
        }
        public UMQDParameterCollection Parameters
        {
            get
            {
                return this._parameters;
            }
        }
        #endregion
    }
    #endregion
    #region UMQDJoinDefinition
    /// <summary>
    /// Beschreibt wie ein Join aufgebaut werden soll.
    /// </summary>
    [Serializable]
    public sealed class UMQDJoinDefinition : IXmlNodeSaveable
    {

        #region Variablen
        /// <summary>
        /// Condition of the ON clause. Assigned through JoinCondition, its parameters are linked
        /// into _parameters.
        /// </summary>
        UMQDConditionBase _joinCondition = null;
        /// <summary>
        /// Table name of a plain join. It is empty for a sub-query join.
        /// </summary>
        string _joinedTableName = string.Empty;
        /// <summary>
        /// Alias of the joined table. When it is empty, the alias methods fall back to
        /// _joinedTableName.
        /// </summary>
        string _joinedTableAlias = string.Empty;
        UMQDJoinType _joinType = UMQDJoinType.Inner;
        /// <summary>
        /// Stored lock-hint bounds. While the join sits in a collection, the getters pass them
        /// through that collection before returning them.
        /// </summary>
        UMQDTableLockHint _minimalLockHint = UMQDTableLockHint.Minimal;
        UMQDTableLockHint _maximalLockHint = UMQDTableLockHint.XLock;
        /// <summary>
        /// Collection that gathers, as sub-collections, the parameters of the sub-joins, the
        /// condition, the sub-query and the function table.
        /// </summary>
        UMQDParameterCollection _parameters = new UMQDParameterCollection();
        UMQDJoinDefinitionCollection _subJoins = new UMQDJoinDefinitionCollection();
        /// <summary>
        /// Collection this join belongs to. It is set by SetParentCollection and is null while the
        /// join stands alone.
        /// </summary>
        UMQDJoinDefinitionCollection _parent = null;
        UniversalManagerQueryDef _subQuery = null;
        UMQDJoinedFunctionBasedTable _functionBasedTable = null;
        /// <summary>
        /// Name of the sub-query's main table.
        /// </summary>
        string _subQueryTableName = "";
        #endregion

        #region Standards
        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDJoinDefinition()
        {
            // Marks this join as the parent of its sub-join collection and links the sub-joins'
            // parameters into its own. Every other constructor runs this one first.
            this._subJoins.SetParentJD(this);
            this._parameters.AddSubCollection(this._subJoins.JoinParameters);
        }

        public UMQDJoinDefinition(
            UniversalManagerQueryDef ySubQuery,
            string ySubQueryMainTableName,
            string yJoinedTableAlias,
            UMQDCrossTablesEqualsCondition yJoinCondition)
            : this()
        {
            // A sub-query join has no table name; the sub-query takes the table's place and its
            // parameters are linked in.
            this._joinedTableName = "";
            this._subQuery = ySubQuery;
            _subQueryTableName = ySubQueryMainTableName;
            this._parameters.AddSubCollection(this._subQuery.Parameters);
            this._joinedTableAlias = yJoinedTableAlias;
            // Assigned to the field and not through JoinCondition, so the condition's parameters
            // are not added to Parameters here. The same holds in the table-name constructor
            // below.
            this._joinCondition = yJoinCondition;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDJoinDefinition(
            string yJoinedTableName,
            string yJoinedTableAlias,
            UMQDCrossTablesEqualsCondition yJoinCondition)
            : this()
        {
            // Plain table join with an explicit alias. The shorter constructor below passes the
            // table name as the alias too.
            this._joinedTableName = yJoinedTableName;
            this._joinedTableAlias = yJoinedTableAlias;
            this._joinCondition = yJoinCondition;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UMQDJoinDefinition(
            string yJoinedTableName,
            UMQDCrossTablesEqualsCondition yJoinCondition)
            : this(yJoinedTableName, yJoinedTableName, yJoinCondition)
        {

        }

        #endregion

        #region Properties
        public string JoinedTableName
        {
            get
            {
                return _joinedTableName;
            }
            set
            {
                _joinedTableName = value;
            }
        }
        public string JoinedTableAlias
        {
            get
            {
                return _joinedTableAlias;
            }
            set
            {
                _joinedTableAlias = value;
            }
        }
        public UMQDConditionBase JoinCondition
        {
            get
            {
                return _joinCondition;
            }
            set
            {
                // When the condition is replaced, the old condition's parameters are unhooked and
                // the new one's hooked in, so Parameters follows the current condition. Assigning
                // the same object again changes nothing.
                if (_joinCondition != value)
                {
                    if (_joinCondition != null)
                    {
                        _parameters.RemoveSubCollection(_joinCondition.Parameters);
                    }
                    _joinCondition = value;
                    if (_joinCondition != null)
                    {
                        _parameters.AddSubCollection(_joinCondition.Parameters);
                    }
                }

            }
        }
        public UMQDJoinType JoinType
        {
            get
            {
                return _joinType;
            }
            set
            {
                _joinType = value;
            }
        }

        public UMQDParameterCollection Parameters
        {
            get { return _parameters; }
        }
        public UMQDJoinDefinitionCollection SubJoins
        {
            get { return _subJoins; }
        }

        public UniversalManagerQueryDef SubQuery
        {
            get { return _subQuery; }
            // Adds the new sub-query's parameters on every assignment and removes no earlier
            // sub-query's parameters.
            set
            {
                _subQuery = value;
                _parameters.AddSubCollection(_subQuery.Parameters);
            }
        }
        public string SubQueryTableName
        {
            get { return _subQueryTableName; }
            set { _subQueryTableName = value; }
        }
        public UMQDJoinedFunctionBasedTable FunctionBasedTable
        {
            get { return _functionBasedTable; }
            set
            {
                // Same swap as JoinCondition: the old function table's parameters are removed and
                // the new one's added, and null just unhooks.
                if (_functionBasedTable != value)
                {
                    if (_functionBasedTable != null)
                    {
                        _parameters.RemoveSubCollection(_functionBasedTable.Parameters);
                    }

                    _functionBasedTable = value;

                    if (_functionBasedTable != null)
                    {
                        _parameters.AddSubCollection(_functionBasedTable.Parameters);
                    }
                }
            }
        }
        /// <summary>
        /// While attached to a collection, the collection's GetTableMinimalLockHint decides the
        /// value from the stored one; otherwise the stored value is returned.
        /// </summary>
        public UMQDTableLockHint MinimalLockHint
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.GetTableMinimalLockHint(_minimalLockHint);
                }
                return _minimalLockHint;
            }
            set { _minimalLockHint = value; }
        }
        /// <summary>
        /// Same pattern as MinimalLockHint, using the collection's GetTableMaximalLockHint.
        /// </summary>
        public UMQDTableLockHint MaximalLockHint
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.GetTableMaximalLockHint(_maximalLockHint);
                }
                return _maximalLockHint;
            }
            set { _maximalLockHint = value; }
        }
        #endregion

        #region Xml Funktionen
        /// <summary>
        /// Creates an empty join through the default constructor, so the sub-join wiring exists
        /// before ReadFromXmlNode fills it.
        /// </summary>
        public static UMQDJoinDefinition CreateFromXmlNode(XmlNode yNode)
        {
            UMQDJoinDefinition tmp = new UMQDJoinDefinition();
            tmp.ReadFromXmlNode(yNode);
            return tmp;
        }
        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Except for the join condition, fields are assigned directly, bypassing the property
            // setters, so the sub-query's parameters are not added to Parameters while reading.
            // FunctionBasedTable is neither written nor read.
            _joinedTableName = XmlHelper.GetAttributeValue("TableName", "", yNode);
            _joinedTableAlias = XmlHelper.GetAttributeValue("TableAlias", "", yNode);
            _subQueryTableName = XmlHelper.GetAttributeValue("SubQueryTableName", "", yNode);
            // A missing JoinType attribute defaults to Inner.
            _joinType = (UMQDJoinType)XmlHelper.GetAttributeValue("JoinType", (System.Enum)UMQDJoinType.Inner, yNode);
            XmlNode joinConditionNode = XmlHelper.GetSubNode("JoinCondition", yNode);
            // The condition is set through the JoinCondition property, so its parameters are
            // registered. A missing JoinCondition node is handed on to CreateFromXmlNode as null.
            this.JoinCondition = UMQDConditionBase.CreateFromXmlNode(joinConditionNode);
            // The SubJoins and SubQuery sub-nodes are optional. When absent, the existing empty
            // sub-join collection and a null sub-query are kept.
            XmlNode subJoinNode = XmlHelper.GetSubNode("SubJoins", yNode);
            if (subJoinNode != null)
            {
                _subJoins.ReadFromXmlNode(subJoinNode);
            }
            XmlNode subQueryNode = XmlHelper.GetSubNode("SubQuery", yNode);
            if (subQueryNode != null)
            {
                _subQuery = new UniversalManagerQueryDef();
                _subQuery.ReadFromXmlNode(subQueryNode);
            }
        }

        /// <summary>
        /// Writes JoinTypeName as the full runtime type name, then the table name, alias, sub-query
        /// table name and join type. The JoinCondition and SubJoins sub-nodes are always written;
        /// SubQuery only when one is set.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.EnsureAttribute("JoinTypeName", yNode, yDocument).Value = this.GetType().FullName;
            XmlHelper.EnsureAttribute("TableName", yNode, yDocument).Value = _joinedTableName;
            XmlHelper.EnsureAttribute("TableAlias", yNode, yDocument).Value = _joinedTableAlias;
            XmlHelper.EnsureAttribute("SubQueryTableName", yNode, yDocument).Value = _subQueryTableName;
            XmlHelper.SetAttributeValue("JoinType", _joinType, yNode, yDocument);
            XmlNode joinConditionNode = XmlHelper.EnsureSubNode("JoinCondition", yNode, yDocument);
            _joinCondition.WriteToXmlNode(joinConditionNode, yDocument);
            XmlNode subJoinNode = XmlHelper.EnsureSubNode("SubJoins", yNode, yDocument);
            _subJoins.WriteToXmlNode(subJoinNode, yDocument);
            if (_subQuery != null)
            {
                XmlNode subQueryNode = XmlHelper.EnsureSubNode("SubQuery", yNode, yDocument);
                _subQuery.WriteToXmlNode(subQueryNode, yDocument);
            }
        }

        #endregion

        #region SetParentCollection()
        /// <summary>
        /// Called by the owning collection so that the lock-hint getters can ask it for the
        /// effective bounds.
        /// </summary>
        internal void SetParentCollection(UMQDJoinDefinitionCollection yParent)
        {
            this._parent = yParent;
        }
        internal UMQDJoinDefinitionCollection Parent
        {
            get
            {
                return this._parent;
            }
        }
        #endregion

        #region SetStandardTableName()
        /// <summary>
        /// Forwards the name to the condition and to every sub-join, recursively; the joined
        /// table's own name is left unchanged.
        /// </summary>
        public void SetStandardTableName(string yTableName)
        {
            if (_joinCondition != null)
            {
                _joinCondition.SetStandardTableName(yTableName);
            }
            if (this.SubJoins.Count > 0)
            {
                foreach (UMQDJoinDefinition jd in this.SubJoins)
                {
                    jd.SetStandardTableName(yTableName);
                }
            }
        }
        #endregion

        #region DependsOnAlias()
        public bool DependsOnAlias(string yAlias)
        {
            // The comparison ignores case. When the alias is this join's own alias, the result is
            // false at once, without looking at the condition or the sub-joins.
            if (String.Compare(this._joinedTableAlias, yAlias, true) == 0) { return false; }
            if (this._joinCondition != null &&
                _joinCondition.DependsOnAlias(yAlias)) { return true; }
            if (this.SubJoins.Count > 0)
            {
                foreach (UMQDJoinDefinition jd in this.SubJoins)
                {
                    // Any sub-join, at any depth, that depends on the alias makes the result true.
                    if (jd.DependsOnAlias(yAlias)) { return true; }
                }
            }
            return false;
        }
        #endregion

        #region GetUsedAliase()
        /// <summary>
        /// Gibt einen String Array mit den verwendeten Aliasen zurück.
        /// </summary>
        /// <remarks>Alle Aliase werden mit ToUpper() verwendet.(Case-Insensitive)</remarks>
        public string[] GetUsedAliase()
        {
            string alias = this.JoinedTableAlias;
            // Falls back to the table name when the alias is empty, so a join written without an
            // alias still reports its table.
            if (alias == "")
            {
                alias = this.JoinedTableName;
            }
            string[] rv = new string[] { };
            if (!alias.IsNullOrEmptyTrimmed())
            {
                // Adds this join's own alias, then the condition's aliases, then those of all
                // sub-joins, each merged in with CombineAliases.
                rv = UMQDConditionBase.CombineAliases(rv, alias.PELMETRAToOneArray());
            }
            if (this.JoinCondition != null)
            {
                rv = UMQDConditionBase.CombineAliases(rv, this.JoinCondition.GetUsedAliase());
            }
            if (this.SubJoins.Count > 0)
            {
                foreach (UMQDJoinDefinition jd in this.SubJoins)
                {
                    rv = UMQDConditionBase.CombineAliases(rv, jd.GetUsedAliase());
                }
            }
            return rv;
        }
        #endregion
        #region ShiftAliase()
        /// <summary>
        /// Verschiebt die Aliase.
        /// </summary>
        /// <remarks>Alle Aliase werden mit ToUpper() verwendet.(Case-Insensitive)</remarks>
        /// <param name="yNewByOldKey"></param>
        public void ShiftAliase(Hashtable yNewByOldKey)
        {
            // The lookup key is the trimmed, upper-cased alias, or the table name when the alias
            // is empty. The map's keys must be upper-case to match.
            string oldKey = this.JoinedTableAlias.Trim().ToUpper();
            if (oldKey == "")
            {
                oldKey = this.JoinedTableName.Trim().ToUpper();
            }
            if (!oldKey.IsNullOrEmptyTrimmed())
            {
                string newKey = yNewByOldKey[oldKey] as string;
                if (!newKey.IsNullOrEmpty())
                {
                    // Only the alias changes. Example: with alias "" and table "Kunde", the key is
                    // "KUNDE", and a map entry KUNDE→T2 sets JoinedTableAlias to "T2" while
                    // JoinedTableName stays "Kunde". With no entry, the alias is kept.
                    this.JoinedTableAlias = newKey;
                }
            }
            if (this.JoinCondition != null)
            {
                // The condition and every sub-join are renamed with the same map, so references
                // inside the ON clause follow the new alias.
                this.JoinCondition.ShiftAliase(yNewByOldKey);
            }
            foreach (UMQDJoinDefinition join in this.SubJoins)
            {
                join.ShiftAliase(yNewByOldKey);
            }
        }

        #endregion

        #region ToDebugString
        public string GetDebugString(int yIndentLevel)
        {
            // One tab per indent level. Nested parts, meaning the sub-query, the condition and the
            // sub-joins, are rendered one level deeper.
            string tab = new string('\t', yIndentLevel);
            StringBuilder sb = new StringBuilder();
            // Exactly one branch runs: a sub-query takes precedence over a function table, and a
            // plain table is the fallback. Each branch produces a BEGIN … JOIN … ON line, the
            // condition, and a matching END JOIN line.
            if (this.SubQuery != null)
            {
                // The sub-query text is framed by parentheses on their own lines at this indent
                // and always gets AS with the alias, even an empty one.
                string tableName = String.Format("{0}(\r\n{1}\r\n{0}) AS [{2}]",
                    tab,
                    this.SubQuery.GetDebugString(yIndentLevel + 1),
                    JoinedTableAlias);
                sb.AppendFormat("{0}BEGIN {1} JOIN {2} ON\r\n{3}\r\n{0}END JOIN {2}\r\n",
                    tab,
                    UniversalManagerSqlBuilder.GetJoinTypeKeyWords(this.JoinType),
                    tableName,
                    JoinCondition.GetDebugString(yIndentLevel + 1));
            }
            else if (FunctionBasedTable != null)
            {
                // The derived class supplies the function's table expression; AS with the alias is
                // added only when an alias is set.
                string tableName =  FunctionBasedTable.GetTableExpressionSyntax();
                if (JoinedTableAlias != "")
                {
                    tableName = String.Format("{0} AS [{1}]", tableName, JoinedTableAlias);

                }
                sb.AppendFormat("{0}BEGIN {1} JOIN {2} ON\r\n{3}\r\n{0}END JOIN {2}\r\n",
                    tab,
                   UniversalManagerSqlBuilder.GetJoinTypeKeyWords(this.JoinType),
                    tableName,
                    JoinCondition.GetDebugString(yIndentLevel + 1));
            }
            else
            {
                string tableName;
                // Example: table "Kunde" with alias "K" gives "[Kunde] AS [K]"; with an empty
                // alias it is just "[Kunde]".
                if (JoinedTableAlias != "")
                {
                    tableName = String.Format("[{0}] AS [{1}]", JoinedTableName, JoinedTableAlias); ;
                }
                else
                {
                    tableName = String.Format("[{0}]", JoinedTableName); ;
                }
                sb.AppendFormat("{0}BEGIN {1} JOIN {2} ON\r\n{3}\r\n{0}END JOIN {2}\r\n",
                    tab,
                    UniversalManagerSqlBuilder.GetJoinTypeKeyWords(this.JoinType),
                    tableName,
                    JoinCondition.GetDebugString(yIndentLevel + 1));
            }

            // Each sub-join is rendered one level deeper and followed by a line break, so the
            // sub-joins nest visually below this join.
            foreach (UMQDJoinDefinition jd in this.SubJoins)
            {
                sb.AppendLine(jd.GetDebugString(yIndentLevel + 1));
            }
            return sb.ToString();
        }

        #endregion
    }
    #endregion
}
