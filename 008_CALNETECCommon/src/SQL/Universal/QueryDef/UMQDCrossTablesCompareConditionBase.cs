using System;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDCrossTablesCompareConditionBase provides the base class for condition type
	/// which perform compares between two expressions from different tables.
	/// The expressions both must be derived from UMQDColumnExpression.
	/// </summary>
	[Serializable()]
	public abstract class UMQDCrossTablesCompareConditionBase: UMQDCompareConditionBase
	{
		/// <summary>
		/// Adds no logic of its own. It only groups comparisons between columns of different
		/// tables, and these conditions contribute aliases from both sides.
		/// </summary>
		public UMQDCrossTablesCompareConditionBase()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yLeftExpression">The left expression.</param>
		/// <param name="yRightExpression">The right expression.</param>
		public UMQDCrossTablesCompareConditionBase(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yRightExpression): base(yLeftExpression, yRightExpression)
		{
		}
	}
}
