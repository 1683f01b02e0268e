using System;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDCrossTablesEqualsCondition provides an "=" compare between two expressions from different tables.
	/// The expressions both must be derived from UMQDColumnExpression.
	/// </summary>
	[Serializable()]
	public sealed class UMQDCrossTablesEqualsCondition: UMQDCrossTablesCompareConditionBase
	{
		/// <summary>
		/// Requires the parameterless constructor so that CreateFromXmlNode can rebuild it.
		/// </summary>
		public UMQDCrossTablesEqualsCondition()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yMainTableColumnName">The name of the column in the standard table.</param>
		/// <param name="yJoinedTableAlias">The alias of the table from which the column comes (either an alias or an alias path using _ as a scope operator).</param>
		/// <param name="yJoinedTableColumnName">The name of the column in the joined table.</param>
		public UMQDCrossTablesEqualsCondition(string yMainTableColumnName, string yJoinedTableAlias, string yJoinedTableColumnName): base(new UMQDColumnExpression(yMainTableColumnName), new UMQDColumnExpression(yJoinedTableAlias, yJoinedTableColumnName, string.Empty))
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yLeftJoinedTableAlias">The alias of the table from which the left column comes (either an alias or an alias path using _ as a scope operator).</param>
		/// <param name="yLeftJoinedTableColumnName">The name of the column in the left joined table.</param>
		/// <param name="yJoinedTableAlias">The alias of the table from which the right column comes (either an alias or an alias path using _ as a scope operator).</param>
		/// <param name="yJoinedTableColumnName">The name of the column in the joined table.</param>
		public UMQDCrossTablesEqualsCondition(string yLeftJoinedTableAlias, string yLeftJoinedTableColumnName, string yJoinedTableAlias, string yJoinedTableColumnName): base(new UMQDColumnExpression(yLeftJoinedTableAlias, yLeftJoinedTableColumnName, string.Empty), new UMQDColumnExpression(yJoinedTableAlias,yJoinedTableColumnName,string.Empty))
		{
		}

		/// <summary>
		/// The comparison operator = .
		/// </summary>
		public override string CompareOperator
		{
			get
			{
				return("=");
			}
		}
	}
}
