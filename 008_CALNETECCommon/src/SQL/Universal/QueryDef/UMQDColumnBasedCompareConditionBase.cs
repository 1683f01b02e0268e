using System;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDColumnBasedCompareConditionBase provides the base class for condition type
	/// which perform inner table column compares, i.e. with explicit named columns.
	/// </summary>
	[Serializable()]
	public abstract class UMQDColumnBasedCompareConditionBase: UMQDCompareConditionBase
	{
		public UMQDColumnBasedCompareConditionBase()
		{
		}

		public UMQDColumnBasedCompareConditionBase(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression): base(yLeftExpression, yRightExpression)
		{
		}

		/// <summary>
		/// A null value gives a null right expression. The parameter is named "Such" plus the
		/// column, for example "SuchName" for column Name.
		/// </summary>
		public UMQDColumnBasedCompareConditionBase(string yColumnName, object yValue):
			this(new UMQDColumnExpression(yColumnName), yValue == null ? null : new UMQDParameterExpression("Such" + yColumnName, yValue))
		{
		}

		public UMQDColumnBasedCompareConditionBase(string yTableName, string yColumnName, object yValue):
			this(new UMQDColumnExpression(yTableName, yColumnName, ""), yValue == null ? null : new UMQDParameterExpression("Such" + yColumnName, yValue))
		{
		}
	}
}
