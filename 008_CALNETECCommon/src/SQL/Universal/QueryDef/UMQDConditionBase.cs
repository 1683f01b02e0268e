using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDConditionBase provides the base class for creating the
	/// trees which comprise WHERE clauses.
	/// </summary>
	[Serializable()]
	public abstract class UMQDConditionBase: UMQDBase
	{
		protected UMQDConditionBase()
		{
		}

		public abstract string GetConditionExpression(string yTableName);
		public abstract bool DependsOnAlias(string yAlias);
		public abstract string[] GetUsedAliase();
		public abstract void ShiftAliase(Hashtable yNewByOldKey);
		public abstract void SetStandardTableName(string yTableName);

		/// <summary>
		/// Merges two alias lists while keeping the first-seen order. Matching trims and ignores
		/// case, but the stored entries keep their original spelling. Example: {"a"} and {" A
		/// ","b"} give {"a","b"}. Duplicates already inside yAliase2 are not removed against each
		/// other.
		/// </summary>
		internal static string[] CombineAliases(string[] yAliase1, string[] yAliase2)
		{
			ArrayList lReturn = new ArrayList();
			Hashtable lInReturn = new Hashtable();

			foreach (string lAlias1 in yAliase1)
			{
				lInReturn[lAlias1.Trim().ToUpper()] = null;
				lReturn.Add(lAlias1);
			}

			foreach (string lAlias2 in yAliase2)
			{
				string lAlias = lAlias2.Trim().ToUpper();

				if (!lInReturn.ContainsKey(lAlias))
				{
					lReturn.Add(lAlias2);
				}
			}

			return (lReturn.ToArray(typeof(String))) as string[];
		}

		public virtual UMQDParameterCollection Parameters
		{
			get
			{
				return _parameters;
			}
		}

		/// <summary>
		/// Reads a condition from its Xml representation.
		/// </summary>
		/// <param name="yNode">The parent Xml node.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
		}

		/// <summary>
		/// Writes the condition to an Xml node.
		/// </summary>
		/// <param name="yNode">The parent node.</param>
		/// <param name="yDocument">The owning Xml document.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.EnsureAttribute("ConditionTypeName", yNode, yDocument).Value = this.GetType().FullName;
		}

		/// <summary>
		/// Rebuilds a condition from the type name stored in ConditionTypeName, using its
		/// parameterless constructor, which may be non-public. Returns null for a null node, a
		/// missing attribute, an unknown type or a type that is not a condition. The type lookup
		/// ignores case.
		/// </summary>
		public static UMQDConditionBase CreateFromXmlNode(XmlNode yNode)
		{
			UMQDConditionBase lReturn = null;

			if (yNode != null)
			{
				string lConditionTypeName = XmlHelper.GetAttributeValue("ConditionTypeName", string.Empty, yNode);

				if (lConditionTypeName != string.Empty)
				{
					Type lConditionType = Type.GetType(lConditionTypeName, false, true);

					if (lConditionType != null)
					{
						BindingFlags lSeeker = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance;

						foreach(ConstructorInfo lCorInfo in lConditionType.GetConstructors(lSeeker))
						{
							if (lCorInfo.GetParameters().Length == 0)
							{
								object lTestResult =  lCorInfo.Invoke(new object[] {});

								if (lTestResult is UMQDConditionBase)
								{
									lReturn = lTestResult as UMQDConditionBase;
									// The instance reads its own content only after it exists,
									// because subclasses restore their children in
									// ReadFromXmlNode.
									lReturn.ReadFromXmlNode(yNode);
									break;
								}
							}
						}
					}
				}
			}

			return lReturn;
		}

		/// <summary>
		/// The + operator which combines two Condition by use of an AND operator.
		/// </summary>
		/// <param name="yCnd1">The left condition.</param>
		/// <param name="yCnd2">The right condition.</param>
		public static UMQDConditionBase operator +(UMQDConditionBase yCnd1 , UMQDConditionBase yCnd2)
		{
			if ((yCnd1 is UMQDTautologyCondition) || (yCnd1 == null))
			{
				return yCnd2;
			}

			if ((yCnd2 is UMQDTautologyCondition) || (yCnd2 == null))
			{
				return yCnd1;
			}

			return yCnd1.And(yCnd2);
		}

		/// <summary>
		/// The - operator which combines two Condition by use of an AND NOT operator.
		/// </summary>
		/// <param name="yCnd1">The left condition.</param>
		/// <param name="yCnd2">The right condition.</param>
		public static UMQDConditionBase operator -(UMQDConditionBase yCnd1 , UMQDConditionBase yCnd2)
		{
			if (yCnd1 == null)
			{
				return (yCnd2 == null) ? null : new UMQDNotCondition(yCnd2);
			}
			
			if (yCnd2 == null)
			{
				return yCnd1;
			}

			if (yCnd2 is UMQDTautologyCondition)
			{
				throw new InvalidOperationException(string.Format("Eine UMQDConditionBase vom Typ {0} kann nicht negiert werden!", yCnd2.GetType().Name));
			}

			return yCnd1.AndNot(yCnd2);
		}

		/// <summary>
		/// The * operator which combines two Condition by use of an OR operator.
		/// </summary>
		/// <param name="yCnd1">The left condition.</param>
		/// <param name="yCnd2">The right condition.</param>
		public static UMQDConditionBase operator *(UMQDConditionBase yCnd1 , UMQDConditionBase yCnd2)
		{
			if (yCnd1 is UMQDTautologyCondition)
			{
				return yCnd2;
			}

			if (yCnd2 is UMQDTautologyCondition)
			{
				return yCnd1;
			}

			if (yCnd1 == null)
			{
				return yCnd2;
			}

			if (yCnd2 == null)
			{
				return yCnd1;
			}

			return yCnd1.Or(yCnd2);
		}

		/// <summary>
		/// AND operation method.
		/// </summary>
		/// <param name="yCondition">The right operand.</param>
		public UMQDConditionBase And(UMQDConditionBase yCondition)
		{
			if (this is UMQDAndChainCondition)
			{
				(this as UMQDAndChainCondition).AddCondition(yCondition);
				return this;
			}

			// The three tautology checks make a tautology act as the neutral element. If both
			// operands are tautologies, this one is returned.
			if (! (yCondition is UMQDTautologyCondition) &&  (this is UMQDTautologyCondition))
			{
				return yCondition;
			}

			if ((yCondition is UMQDTautologyCondition) && !(this is UMQDTautologyCondition))
			{
				return this;
			}

			if ((yCondition is UMQDTautologyCondition) && (this is UMQDTautologyCondition))
			{
				return this;
			}

			return new UMQDAndChainCondition(new UMQDConditionBase[]{this,yCondition});
		}

		/// <summary>
		/// AND NOT operation method.
		/// </summary>
		/// <param name="yCondition">The right operand.</param>
		public UMQDConditionBase AndNot(UMQDConditionBase yCondition)
		{
			// The operand is wrapped in a NOT node before it is added to the chain in place.
			if (this is UMQDAndChainCondition)
			{
				(this as UMQDAndChainCondition).AddCondition(new UMQDNotCondition(yCondition));
				return this;
			}

			// A tautology AND NOT x reduces to NOT x. The tautology itself is dropped.
			if (!(yCondition is UMQDTautologyCondition) && (this is UMQDTautologyCondition))
			{
				return new UMQDNotCondition(yCondition);
			}

			if ((yCondition is UMQDTautologyCondition) && !(this is UMQDTautologyCondition))
			{
				return this;
			}

			if ((yCondition is UMQDTautologyCondition) && (this is UMQDTautologyCondition))
			{
				return this;
			}

			return new UMQDAndChainCondition(new UMQDConditionBase[]{this,new UMQDNotCondition(yCondition)});
		}

		/// <summary>
		/// OR operation method.
		/// </summary>
		/// <param name="yCondition">The right operand.</param>
		public UMQDConditionBase Or(UMQDConditionBase yCondition)
		{
			// Same in-place extension as And, but for an OR chain. A tautology is treated as
			// neutral here too, not as absorbing.
			if (this is UMQDOrChainCondition)
			{
				(this as UMQDOrChainCondition).AddCondition(yCondition);
				return this;
			}

			if (!(yCondition is UMQDTautologyCondition) && (this is UMQDTautologyCondition))
			{
				return yCondition;
			}

			if ((yCondition is UMQDTautologyCondition) && !(this is UMQDTautologyCondition))
			{
				return this;
			}

			if ((yCondition is UMQDTautologyCondition) && (this is UMQDTautologyCondition))
			{
				return this;
			}

			return new UMQDOrChainCondition(new UMQDConditionBase[]{this,yCondition});
		}

		/// <summary>
		/// Each condition owns its own collection. Child collections are linked in through
		/// AddSubCollection.
		/// </summary>
		private UMQDParameterCollection _parameters = new UMQDParameterCollection();
	}
}
