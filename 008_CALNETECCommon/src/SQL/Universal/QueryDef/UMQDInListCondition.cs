using System;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Condition abstraction for a column compared for equality with all element of a list
	/// </summary>
	/// <remarks><p>Condition abstraction for a column compared for equality with all element of a list</p></remarks>
	[Serializable]
	public class UMQDInListCondition:UMQDInCondition
	{
		/// <summary>
		/// Up to this number of list elements the condition is built as a chain of OR-connected equal conditions.
		/// </summary>
		public const int GrenzeOderKette = 5;

		/// <summary>
		/// Constructs an empty condition.
		/// </summary>
		public UMQDInListCondition()
		{
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yLeftExpression">Expression on which the left IS-side of the condition operates.
		/// </param>
		/// <param name="yListe">Array of string to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDInListCondition(UMQDExpressionBase yLeftExpression, string[] yListe, bool yStringsNeedQuotes)
		{
			SetListExpressions(yLeftExpression,yListe,yStringsNeedQuotes);
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition.</param>
		/// <param name="yListe">Array of strings to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDInListCondition(string yColumnName, string[] yListe, bool yStringsNeedQuotes):
			this(new UMQDColumnExpression(yColumnName),yListe,yStringsNeedQuotes)
		{
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yTableName">Name of the table from which comes the column to check.</param>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition</param>
		/// <param name="yListe">Array of string to insert as the right side of the condition.</param>
		/// <param name="yStringsNeedQuotes">Specifies, if the right side has to be quoted.</param>
		public UMQDInListCondition(string yTableName,string yColumnName, string[] yListe, bool yStringsNeedQuotes):
			this(new UMQDColumnExpression(yTableName,yColumnName, ""),yListe,yStringsNeedQuotes)
		{
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yLeftExpression">Expression in which the left IS-side of the condition operates.
		/// </param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDInListCondition(UMQDExpressionBase yLeftExpression, Guid[] yListe)
		{
			SetListExpressions(yLeftExpression,yListe,false);
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition.</param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDInListCondition(string yColumnName, Guid[] yListe):
			this(new UMQDColumnExpression(yColumnName),yListe)
		{
		}
		/// <summary>
		/// Constructs a 'x IN (UMQDListExpression)' condition as UMQDConditionBase
		/// </summary>
		/// <param name="yTableName">Name of the table from which comes the column to check.</param>
		/// <param name="yColumnName">Name of the column whose left IS-side corresponds to the condition</param>
		/// <param name="yListe">Array of Guid to insert as strings and bind at the right side of the condition.</param>
		public UMQDInListCondition(string yTableName, string yColumnName, Guid[] yListe):
			this(new UMQDColumnExpression(yTableName,yColumnName, ""),yListe)
		{
		}

		private void SetListExpressions(UMQDExpressionBase yLeftExpression, System.Array yListe,bool yStringsNeedQuotes)
		{
			// Lists of up to five elements, the value of GrenzeOderKette, are turned into equal
			// conditions joined by OR; longer lists become a single IN list.
			if (yListe.Length<=5)
			{
				UMQDConditionBase replacement=null;
				foreach (object cur in yListe)
				{
					// Every element becomes its own parameter named "ListValue", and the
					// collection is relied on to tell them apart. All equal conditions share the
					// same left expression object.
					UMQDConditionBase curEqual = new UMQDEqualCondition(yLeftExpression,new UMQDParameterExpression("ListValue",cur));
					if (replacement==null)
						replacement = curEqual;
					else
						replacement = replacement.Or(curEqual);
				}	
				// An empty list becomes NOT(tautology), a condition that is never true, so that "x
				// IN ()" selects nothing and no invalid SQL is produced.
				if (replacement!=null)
					ReplacementCondition=replacement;
				else
					ReplacementCondition=new UMQDNotCondition(new UMQDTautologyCondition());
				
				// With a replacement condition in place, both expressions stay null, so only the
				// replacement is used.
				SetExpressions(null,null);
			}
			else
			{
				// Only Guid and string arrays reach this method through the constructors; any
				// other array type would leave the expressions unset.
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
