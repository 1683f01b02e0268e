using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Condition abstraction for a column that must not equal any element of a list
	/// </summary>
	/// <remarks><p>Condition abstraction for a column that must not equal any element of a list</p></remarks>
	[Serializable]
	public class UMQDNotInListCondition: UMQDNotInCondition
	{
		/// <summary>
		/// Constructs an empty condition.
		/// </summary>
		public UMQDNotInListCondition()
		{
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yLeftExpression">Expression on which the left IS-side of the condition operates.
		/// </param>
		/// <param name="yListe">Array of string to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDNotInListCondition(UMQDExpressionBase yLeftExpression, string[] yListe, bool yStringsNeedQuotes)
		{
			SetListExpressions(yLeftExpression,yListe,yStringsNeedQuotes);
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition.</param>
		/// <param name="yListe">Array of strings to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDNotInListCondition(string yColumnName, string[] yListe, bool yStringsNeedQuotes):
			this(new UMQDColumnExpression(yColumnName),yListe,yStringsNeedQuotes)
		{
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yTableName">Name of the table from which comes the column to check.</param>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition</param>
		/// <param name="yListe">Array of string to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDNotInListCondition(string yTableName,string yColumnName, string[] yListe, bool yStringsNeedQuotes):
			this(new UMQDColumnExpression(yTableName,yColumnName, ""),yListe,yStringsNeedQuotes)
		{
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yLeftExpression">Expression on which the left IS-side of the condition operates.
		/// </param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDNotInListCondition(UMQDExpressionBase yLeftExpression, Guid[] yListe)
		{
			SetListExpressions(yLeftExpression,yListe,false);
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition.</param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDNotInListCondition(string yColumnName, Guid[] yListe):
			this(new UMQDColumnExpression(yColumnName),yListe)
		{
		}
		/// <summary>
		/// Constructs a 'x NOT IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yTableName">Name of the table from which comes the column to check.</param>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition</param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDNotInListCondition(string yTableName, string yColumnName, Guid[] yListe):
			this(new UMQDColumnExpression(yTableName,yColumnName, ""),yListe)
		{
		}

		private void SetListExpressions(UMQDExpressionBase yLeftExpression, System.Array yListe,bool yStringsNeedQuotes)
		{
			// As in the IN list, up to five elements become an OR chain of equal conditions; here
			// the chain is negated as a whole.
			if (yListe.Length<=5)
			{
				UMQDConditionBase replacement=null;
				foreach (object cur in yListe)
				{
					UMQDConditionBase curEqual = new UMQDEqualCondition(yLeftExpression,new UMQDParameterExpression("ListValue",cur));
					if (replacement==null)
						replacement = curEqual;
					else
						replacement = replacement.Or(curEqual);
				}	
				// NOT(a = 1 OR a = 2) has the same meaning as a NOT IN (1, 2).
				if (replacement!=null)
					ReplacementCondition=new UMQDNotCondition(replacement);
				else
					ReplacementCondition=new UMQDTautologyCondition();
				
				// Both expressions are cleared, so only the replacement condition is used.
				SetExpressions(null,null);
			}
			else
			{
				if (yListe is Guid[])
				{
					SetExpressions(yLeftExpression,new UMQDListExpression(yListe as Guid[]));
				}
				else
					if (yListe is string[])
				{
					SetExpressions(yLeftExpression,new UMQDListExpression(yStringsNeedQuotes,yListe as string[]));
				}
			}
		}
	}
}
