/*
 * Builds an EXISTS or NOT EXISTS subquery condition on top of UMQDSubQueryCondition, with one flag
 * choosing the keyword. The flag starts false, so a new instance yields "EXISTS" until
 * MakeNotExists is called, and MakeExists switches it back. XML writing and reading defer to the
 * base class first, then handle a NotExists attribute.
 */
using System;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    /// <summary>
    /// MQO Exists
    /// Exists ()
    /// </summary>
    [Serializable]
    public sealed class UMQDExistsSubqueryCondition : UMQDSubQueryCondition
    {
        /// <summary>
        /// False means EXISTS and true means NOT EXISTS; it is set by MakeNotExists and MakeExists
        /// and restored by ReadFromXmlNode.
        /// </summary>
        bool _notExists;

        #region Constructors
        public UMQDExistsSubqueryCondition()
        {
        }

        /// <summary>
        /// Passes a null left expression, since an EXISTS test has no column on its left side.
        /// </summary>
        public UMQDExistsSubqueryCondition(String yWholeSubQueryCommand)
            : base((UMQDExpressionBase)null, yWholeSubQueryCommand)
        {
        }

        public UMQDExistsSubqueryCondition(UMQDExpressionBase yLeftExpression, String yWholeSubQueryCommand)
            : base(yLeftExpression, yWholeSubQueryCommand)
        {
        }

        public UMQDExistsSubqueryCondition(String yColumnName, String yWholeSubQueryCommand)
            : this(new UMQDColumnExpression(yColumnName), yWholeSubQueryCommand)
        {
        }

        public UMQDExistsSubqueryCondition(String yTableName, String yColumnName, String yWholeSubQueryCommand)
            : this(new UMQDColumnExpression(yTableName, yColumnName, ""), yWholeSubQueryCommand)
        {
        }
        #endregion/*Constructors*/

        protected override String SubQueryKeyWord
        {
            get
            {
                return (!_notExists) ? "EXISTS" : "NOT EXISTS";
            }
        }

        public void MakeNotExists()
        {
            _notExists = true;
        }

        public void MakeExists()
        {
            _notExists = false;
        }
        #region XML Serialze
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            // bool.ToString writes "True" or "False", which ReadFromXmlNode accepts because its
            // comparison ignores case.
            XmlHelper.EnsureAttribute("NotExists", yNode, yDocument).Value = _notExists.ToString();
        }

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // Only "true" in any casing sets the flag; the "false" fallback or any other text
            // leaves EXISTS.
            _notExists = String.Equals(XmlHelper.GetAttributeValue("NotExists", "false", yNode), "true", StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
