/*
 * Builds an IN or NOT IN subquery condition that tests a left expression against the subquery text
 * held by UMQDSubQueryCondition. One flag picks the keyword: it starts false, giving "IN", until
 * MakeNotIn sets it, and MakeIn clears it. The column-name constructors wrap the names in a
 * UMQDColumnExpression before chaining to the base. XML output and input call the base first, then
 * handle a NotIn attribute.
 */
using System;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    /// <summary>
    /// MQO IN条件
    /// Filed IN (select filed from table)
    /// </summary>
    [Serializable]
    public sealed class UMQDInSubqueryCondition : UMQDSubQueryCondition
    {
        bool _notIn;

        #region Constructors
        public UMQDInSubqueryCondition()
        {
        }

        public UMQDInSubqueryCondition(UMQDExpressionBase yLeftExpression, String yWholeSubQueryCommand)
            : base(yLeftExpression, yWholeSubQueryCommand)
        {
        }

        public UMQDInSubqueryCondition(String yColumnName, String yWholeSubQueryCommand)
            : this(new UMQDColumnExpression(yColumnName), yWholeSubQueryCommand)
        {
        }

        /// <summary>
        /// The table-qualified form passes an empty string as the third UMQDColumnExpression
        /// argument.
        /// </summary>
        public UMQDInSubqueryCondition(String yTableName, String yColumnName, String yWholeSubQueryCommand)
            : this(new UMQDColumnExpression(yTableName, yColumnName, ""), yWholeSubQueryCommand)
        {
        }
        #endregion/*Constructors*/

        /// <summary>
        /// 量词
        /// </summary>
        protected override String SubQueryKeyWord
        {
            get
            {
                return (!_notIn) ? "IN" : "NOT IN";
            }
        }

        public void MakeNotIn()
        {
            _notIn = true;
        }

        public void MakeIn()
        {
            _notIn = false;
        }
        #region XML Serialze
        /// <summary>
        /// XMLに出力します
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            // Stored as "True" or "False" through bool.ToString; reading matches without regard to
            // case, so the value round-trips.
            XmlHelper.EnsureAttribute("NotIn", yNode, yDocument).Value = _notIn.ToString();
        }

        /// <summary>
        /// XMLeから読み込みます
        /// </summary>
        /// <param name="yNode"></param>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            // Only "true" in any casing sets NOT IN; the "false" fallback or any other text gives
            // IN.
            _notIn = String.Equals(XmlHelper.GetAttributeValue("NotIn", "false", yNode), "true", StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
