/*
 * Renders a NOT IN comparison between a left expression and a right expression, relying on the
 * compare base class for everything except the operator.
 */
namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	[System.Serializable()]
	public class UMQDNotInCondition: UMQDCompareConditionBase
	{
		public UMQDNotInCondition()
		{
		}

		public UMQDNotInCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression): base(yLeftExpression, yRightExpression)
		{
		}

	  /// <summary>
	  /// Passes an empty table name on to the three-argument constructor.
	  /// </summary>
	  public UMQDNotInCondition(string yColumnName, UMQDExpressionBase yRightExpression):
		this("", yColumnName, yRightExpression)
	  {
	  }

	  public UMQDNotInCondition(string yTableName, string yColumnName, UMQDExpressionBase yRightExpression):
		this(new UMQDColumnExpression(yTableName, yColumnName, ""), yRightExpression)
	  {
	  }

		public override string CompareOperator
		{
			get
			{
				return "NOT IN";
			}
		}
	}
}
