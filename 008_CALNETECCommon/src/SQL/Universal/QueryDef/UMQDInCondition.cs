/*
 * Renders an IN comparison between a column or other left expression and a right expression. It
 * reuses the rendering, alias handling and XML handling of the compare base class and changes only
 * the operator.
 */
namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	[System.Serializable()]
	public class UMQDInCondition: UMQDCompareConditionBase
	{
		public UMQDInCondition()
		{
		}

		public UMQDInCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression): base(yLeftExpression, yRightExpression)
		{
		}

		public UMQDInCondition(string yColumnName, UMQDExpressionBase yRightExpression):
			this(new UMQDColumnExpression(yColumnName), yRightExpression)
		{
		}

		public UMQDInCondition(string yTableName, string yColumnName, UMQDExpressionBase yRightExpression):
			this(new UMQDColumnExpression(yTableName, yColumnName, ""), yRightExpression)
		{
		}

		public override string CompareOperator
		{
			get
			{
				return "IN";
			}
		}

	}
}
