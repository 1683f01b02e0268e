/*
 * Builds a query condition from a list of simple column conditions and turns it into a
 * UniversalManagerQueryDef. Callers add conditions through the AddAndCondition and AddOrCondition
 * overloads. Each one is stored as a QCBAndCondition or QCBOrCondition that holds an alias, a
 * column, an operator and an ArrayList of parameters. GetResultCondition then walks that list in
 * insertion order and maps each entry to a UMQD condition by its operator. It folds the results
 * from left to right, using And or Or according to the subclass of each entry. An empty list, or
 * one that yields no condition, produces a tautology, so the result is never null.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common
{
    [Serializable]
    public class QueryConditionBuilder
    {
        /// <summary>
        /// Guid lists with more than this many entries (four or more) become one
        /// UMQDInListCondition or UMQDNotInListCondition. Shorter Guid lists, and lists holding any
        /// non-Guid value, become chains of equality conditions.
        /// </summary>
        public const int QUERY_IN_LIST_THRESHOLD = 3;

        public const string SEARCHFOR_EXACTSTRING_SYMBOL     = "|";
        public const string NEGATE_SEARCHFOR_LIKE_SYMBOL    = "^";

        /// <summary>
        /// The order of insertion matters, because GetResultCondition folds these entries left to
        /// right without grouping.
        /// </summary>
        private List<QCBCondition> _conditions = new List<QCBCondition>();

        public QueryConditionBuilder()
        {
        }

        /// <summary>
        /// Und-verknüpfte Bedingung (aus bezeichnung)
        /// </summary>
        public void AddAndCondition(UMQDConditionBase yUMQDConditionBase)
        {
            // A prebuilt condition is stored with operator UMQDCondition and is used unchanged, so
            // its And or Or nesting is kept as the caller built it.
            _conditions.Add(new QCBAndCondition(yUMQDConditionBase));
        }


        /// <summary>
        /// Und-Verknüpfte Bedingung (mit Spalte, Operator und Wert)
        /// </summary>
        public void AddAndCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params object[] yParameters)
        {
            // A null parameter array passed in normal form makes ArrayList.AddRange in the
            // QCBCondition constructor throw ArgumentNullException.
            _conditions.Add(new QCBAndCondition(yAlias, yColumnName, yOperatorTyp, yParameters));
        }

        /// <summary>
        /// Und-Verknüpfte where in Bedingung (mit Spalte, Operator und Wert-Array)
        /// </summary>
        public void AddAndCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, ICollection yArray)
        {
            // A List or other non-array collection binds here, and its elements become separate
            // parameters, as an IN list needs.
            _conditions.Add(new QCBAndCondition(yAlias, yColumnName, yOperatorTyp, yArray));
        }

        /// <summary>
        /// Oder-verknüpfte Bedingung (aus bezeichnung)
        /// </summary>
        public void AddOrCondition(UMQDConditionBase yUMQDConditionBase)
        {
            _conditions.Add(new QCBOrCondition(yUMQDConditionBase));
        }


        /// <summary>
        /// Oder-Verknüpfte Bedingung (mit Spalte, Operator und Wert)
        /// </summary>
        public void AddOrCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params object[] yParameters)
        {
            _conditions.Add(new QCBOrCondition(yAlias, yColumnName, yOperatorTyp, yParameters));
        }

        /// <summary>
        /// Oder-Verknüpfte where in Bedingung (mit Spalte, Operator und Wert-Array)
        /// </summary>
        public void AddOrCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, ICollection yArray)
        {
            // Same as the And overload, except that the result is joined to the conditions before
            // it with Or.
            _conditions.Add(new QCBOrCondition(yAlias, yColumnName, yOperatorTyp, yArray));
        }

        /// <summary>
        /// Maps each stored entry to a UMQD condition and merges them into one tree, and returns a
        /// tautology when nothing was built.
        /// </summary>
        public UMQDConditionBase GetResultCondition()
        {
            UMQDConditionBase resultCondition = null;
            UMQDConditionBase condition       = null;

            // The first entry that yields a condition becomes the seed, so its own And or Or type
            // has no effect.
            foreach (QCBCondition condition1 in _conditions)
            {
                string aliasName = condition1.AliasName;
                string columnName = condition1.ColumnName;

                // With no alias, a dotted column such as "t.Name" is split into alias "t" and
                // column "Name". IndexOf must be above 0, so a leading dot such as ".Name" is left
                // whole.
                if ((aliasName == "") && (columnName.IndexOf('.') > 0))
                {
                    aliasName = columnName.Split('.')[0].Trim();
                    columnName = columnName.Split('.')[1].Trim();
                }

                switch (condition1.OperatorTyp)
                {
                    // Passes the prebuilt condition through; if it is null, the check after the
                    // switch skips this entry.
                    case QCBOperatorTyp.UMQDCondition:
                        condition = condition1.UMQDCondition;
                        break;
                    case QCBOperatorTyp.Equal:
                        // An empty alias, which the QCBCondition constructors normalize, selects
                        // the column-only constructor; otherwise the alias-qualified one is used.
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDEqualCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDEqualCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.NotEqual:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDEqualCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDEqualCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        // NotEqual is built as NOT around an equality condition, not as its own
                        // condition type.
                        condition = new UMQDNotCondition(condition);
                        break;
                    case QCBOperatorTyp.Like:
                        if (aliasName == string.Empty)
                        {
                            
                            // The search term goes through PrepareSuchbegriffForLike before use.
                            // Parameter[0] must be a string, or the cast throws
                            // InvalidCastException.
                            condition = new UMQDLikeCondition(columnName, UMQDLikeCondition.PrepareSuchbegriffForLike((string)condition1.Parameter[0]));
                        }
                        else
                        {
                            condition = new UMQDLikeCondition(aliasName, columnName, UMQDLikeCondition.PrepareSuchbegriffForLike((string)condition1.Parameter[0]));
                        }
                        break;
                    case QCBOperatorTyp.NotLike:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDLikeCondition(columnName, UMQDLikeCondition.PrepareSuchbegriffForLike((string)condition1.Parameter[0]));
                        }
                        else
                        {
                            condition = new UMQDLikeCondition(aliasName, columnName, UMQDLikeCondition.PrepareSuchbegriffForLike((string)condition1.Parameter[0]));
                        }
                        condition = new UMQDNotCondition(condition);
                        break;
                    case QCBOperatorTyp.LikeLiteral:
                        if (aliasName == string.Empty)
                        {
                            // LikeLiteral passes the pattern through as given and skips the
                            // PrepareSuchbegriffForLike step that Like and NotLike apply.
                            condition = new UMQDLikeCondition(columnName, (string)condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDLikeCondition(aliasName, columnName, (string)condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.GreaterThan:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDGreaterThanCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDGreaterThanCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.LessThan:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDLessThanCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDLessThanCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.GreaterThanOrEqual:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDGreaterThanOrEqualCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDGreaterThanOrEqualCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.LessThanOrEqual:
                        if (aliasName == string.Empty)
                        {
                            condition = new UMQDLessThanOrEqualCondition(columnName, condition1.Parameter[0]);
                        }
                        else
                        {
                            condition = new UMQDLessThanOrEqualCondition(aliasName, columnName, condition1.Parameter[0]);
                        }
                        break;
                    case QCBOperatorTyp.Between:
                        if (aliasName == string.Empty)
                        {
                            // Between needs at least two parameters, the lower bound at index 0
                            // and the upper at index 1; fewer makes the ArrayList index throw
                            // ArgumentOutOfRangeException.
                            condition = new UMQDRangeCondition(columnName, condition1.Parameter[0], condition1.Parameter[1]);
                        }
                        else
                        {
                            condition = new UMQDRangeCondition(aliasName, columnName, condition1.Parameter[0], condition1.Parameter[1]);
                        }
                        break;
                    case QCBOperatorTyp.AnyOfListedChoices:
                        #region AnyOfListedChoices
                        // IsGuidArray is true for an empty list, but Count must also exceed the
                        // threshold. For example, five Guids take this branch, while three Guids,
                        // or five strings, go to the equality chain below.
                        if (condition1.IsGuidArray && condition1.Parameter.Count > QUERY_IN_LIST_THRESHOLD)
                        {
                            // ToArray(typeof(Guid)) copies the boxed Guids into a typed Guid[],
                            // which the IN-list constructors take.
                            Guid[] values = condition1.Parameter.ToArray(typeof(Guid)) as Guid[];

                            if(values.Length == 0)
                            {
                                
                                condition = new UMQDTautologyCondition();
                                
                            }
                            else
                            {
                                if(aliasName == string.Empty)
                                {
                                    condition = new UMQDInListCondition(columnName, values);
                                }
                                else
                                {
                                    condition = new UMQDInListCondition(new UMQDColumnExpression(aliasName, columnName, ""), values);
                                }
                                
                            }

                        }
                        else
                        {
                            condition = null;
                            if (condition1.Parameter.Count > 0)
                            {
                                // Builds one equality per value, joined by Or. For example, values
                                // 1 and 2 on column "Nr" give (Nr = 1 OR Nr = 2).
                                List<UMQDConditionBase> orConditions = new List<UMQDConditionBase>();
                                foreach (object o in condition1.Parameter)
                                {

                                    UMQDConditionBase singleCondition = null;
                                    if (aliasName == string.Empty)
                                    {
                                        singleCondition = new UMQDEqualCondition(columnName, o);
                                    }
                                    else
                                    {
                                        singleCondition = new UMQDEqualCondition(aliasName, columnName, o);
                                    }
                                    orConditions.Add(singleCondition);
                                }
                                condition = new UMQDOrChainCondition(orConditions.ToArray());
                            }
                            else
                            {
                                // An empty choice list adds no restriction, so a tautology is used
                                // instead of a condition that matches nothing.
                                condition = new UMQDTautologyCondition();
                            }
                        }
                        #endregion
                        break;
                    case QCBOperatorTyp.NotAnyOfListedChoices:
                        #region NotAnyOfListedChoices
                        // The same threshold and Guid test as AnyOfListedChoices pick between a
                        // single NOT IN condition and a chain.
                        if (condition1.IsGuidArray && condition1.Parameter.Count > QUERY_IN_LIST_THRESHOLD)
                        {
                            Guid[] values = condition1.Parameter.ToArray(typeof(Guid)) as Guid[];

                            if (values.Length == 0)
                            {

                                condition = new UMQDTautologyCondition();

                            }
                            else
                            {
                                if (aliasName == string.Empty)
                                {
                                    condition = new UMQDNotInListCondition(columnName, values);
                                }
                                else
                                {
                                    condition = new UMQDNotInListCondition(new UMQDColumnExpression(aliasName, columnName, ""), values);
                                }
                            }
                        }
                        else
                        {
                            condition = null;
                            if (condition1.Parameter.Count > 0)
                            {
                                List<UMQDConditionBase> operandCollection = new List<UMQDConditionBase>();
                                foreach (object o in condition1.Parameter)
                                {

                                    UMQDConditionBase singleCondition = null;
                                    if (aliasName == string.Empty)
                                    {
                                        singleCondition = new UMQDEqualCondition(columnName, o);
                                    }
                                    else
                                    {
                                        singleCondition = new UMQDEqualCondition(aliasName, columnName, o);
                                    }

                                    singleCondition = new UMQDNotCondition(singleCondition);

                                    operandCollection.Add(singleCondition);
                                }
                                // This is the negation of the OR chain, built as an AND of
                                // NOT-equalities. For example, values 1 and 2 give (NOT Nr = 1 AND
                                // NOT Nr = 2).
                                condition = new UMQDAndChainCondition(operandCollection.ToArray());
                            }
                            else
                            {
                                condition = new UMQDTautologyCondition();
                            }
                        }
                        #endregion
                        break;
                    case QCBOperatorTyp.InStringList:
                        {
                            // Every parameter is turned into a string with ToString, whatever its
                            // type, and a null element throws NullReferenceException here. Unlike
                            // the Guid branch, this path has no size threshold.
                            string[] values = condition1.Parameter.ToArray().Select(o => o.ToString()).ToArray();

                            condition = null;
                            if (values.Length == 0)
                            {

                                // An empty string list again means no restriction, not a match on
                                // nothing.
                                condition = new UMQDTautologyCondition();

                            }
                            else
                            {
                                if (aliasName == string.Empty)
                                {
                                    condition = new UMQDInListCondition(columnName, values, true);
                                }
                                else
                                {
                                    condition = new UMQDInListCondition(new UMQDColumnExpression(aliasName, columnName, ""), values, true);
                                }
                            }
                        }
                        break;
                    case QCBOperatorTyp.NotInStringList:
                        {
                            string[] values = condition1.Parameter.ToArray().Select(o => o.ToString()).ToArray();

                            condition = null;
                            if (values.Length == 0)
                            {

                                condition = new UMQDTautologyCondition();

                            }
                            else
                            {
                                if (aliasName == string.Empty)
                                {
                                    // This mirrors InStringList with the NOT IN condition type,
                                    // and also passes true as the third argument.
                                    condition = new UMQDNotInListCondition(columnName, values, true);
                                }
                                else
                                {
                                    condition = new UMQDNotInListCondition(new UMQDColumnExpression(aliasName, columnName, ""), values, true);
                                }
                            }
                        }
                        break;
                    default:
                        // Any operator not listed here yields null, and the entry is then skipped
                        // without an error.
                        condition = null;
                        break;
                }

                // Null conditions are skipped, so they neither seed the result nor break the
                // chain.
                if (condition != null)
                {
                    if (resultCondition == null)
                    {
                        resultCondition = condition;
                    }
                    else
                    {
                        // The fold has no grouping. Entries A, then And B, then Or C give (A AND
                        // B) OR C, because each new condition is joined to everything built so
                        // far.
                        if (condition1 is QCBOrCondition)
                        {
                            resultCondition = resultCondition.Or(condition);
                        }
                        else
                        {
                            resultCondition = resultCondition.And(condition);
                        }
                    }
                }
            }

            // Callers therefore always receive a condition and never need a null check.
            if(resultCondition == null)
            {
                // Ohne Bedingungen geben wir einfach eine triviale Bedingung zurück.
                resultCondition = new UMQDTautologyCondition();
            }

            return resultCondition;
        }

        /// <summary>
        /// Die Eigentliche Umwandlung in eine QueryDefinition
        /// </summary>
        public UniversalManagerQueryDef GetResultQueryDef()
        {
            // Each call rebuilds the condition from the current list, so conditions added later
            // are included in the next call.
            return new UniversalManagerQueryDef(GetResultCondition());
        }
    }


    /// <summary>
    /// Holds one pending condition: either a prebuilt UMQD condition, or an alias, a column, an
    /// operator and its parameters. The subclass decides how it is joined to earlier conditions.
    /// </summary>
    [Serializable]
    public class QCBCondition
    {

        /// <summary>
        /// This is only set for operator UMQDCondition; for the column-based operators it stays
        /// null.
        /// </summary>
        private UMQDConditionBase _umqdConditionBase    = null;

        /// <summary>
        /// Kept as "" rather than null, because GetResultCondition compares the alias with the
        /// empty string to pick a constructor.
        /// </summary>
        private string _aliasName         = "";
        private string _columnname        = "";
        private QCBOperatorTyp _operatortyp;
        /// <summary>
        /// Holds the operator's values: one for comparisons and Like, two for Between, and any
        /// number for the list operators.
        /// </summary>
        private ArrayList _parameter       = new ArrayList();

        public QCBCondition(UMQDConditionBase yUMQDConditionBase)
        {
            this._aliasName           = "";
            this._columnname          = "";
            // The operator is fixed to UMQDCondition, so GetResultCondition uses the stored
            // condition and ignores the alias, the column and the parameters.
            this._operatortyp         = QCBOperatorTyp.UMQDCondition;
            this._umqdConditionBase   = yUMQDConditionBase;
        }

        public QCBCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params object[] yParameters)
        {
            // A null or empty alias is stored as "", which keeps the alias checks in
            // GetResultCondition reliable.
            if (yAlias.IsNullOrEmpty())
            {
                this._aliasName = "";
            }
            else
            {
                this._aliasName = yAlias;
            }
            this._columnname = yColumnName;
            this._operatortyp   = yOperatorTyp;
            // Each element of the params array becomes one entry in Parameter.
            this._parameter.AddRange(yParameters);
        }

        public QCBCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params Guid[] yParameters)
        {
            if (yAlias.IsNullOrEmpty())
            {
                this._aliasName = "";
            }
            else
            {
                this._aliasName = yAlias;
            }
            this._columnname = yColumnName;
            this._operatortyp   = yOperatorTyp;
            this._parameter.AddRange(yParameters);
        }

        public QCBCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, ICollection yArray)
        {
            if (yAlias.IsNullOrEmpty())
            {
                this._aliasName = "";
            }
            else
            {
                this._aliasName = yAlias;
            }
            this._columnname = yColumnName;
            this._operatortyp   = yOperatorTyp;
            // Copies the collection's elements into the builder's own ArrayList, so the list
            // operators see one parameter per element.
            this._parameter.AddRange(yArray);
        }

        public QCBCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp)
        {
            if (yAlias.IsNullOrEmpty())
            {
                this._aliasName = "";
            }
            else
            {
                this._aliasName = yAlias;
            }
            this._columnname = yColumnName;
            // Parameter stays empty here, so operators that read Parameter[0] throw unless
            // parameters are added later through the Parameter property.
            this._operatortyp   = yOperatorTyp;
        }

        public string ColumnName
        {
            get
            {
                return this._columnname;
            }
            set
            {
                this._columnname = value;
            }
        }

        public QCBOperatorTyp OperatorTyp
        {
            get
            {
                return this._operatortyp;
            }
            set
            {
                this._operatortyp = value;
            }
        }

        public ArrayList Parameter
        {
            get
            {
                return this._parameter;
            }
            set
            {
                this._parameter = value;
            }
        }

        public UMQDConditionBase UMQDCondition
        {
            get
            {
                return this._umqdConditionBase;
            }
            set
            {
                this._umqdConditionBase = value;
            }
        }

        public string AliasName
        {
            get
            {
                return _aliasName;
            }
            set
            {

                // The setter also normalizes null to "", so the alias invariant holds after
                // construction too.
                if (value.IsNullOrEmpty())
                {
                    this._aliasName = "";
                }
                else
                {
                    this._aliasName = value;
                }
            }
        }

        public bool IsGuidArray
        {
            get
            {
                // Starts as true, so an empty parameter list counts as a Guid array; a single
                // non-Guid element makes it false.
                bool result = true;
                foreach(object o in _parameter)
                {
                    if(!(o is Guid))
                    {
                        result=false;
                        break;
                    }
                }

                return result;
            }
            
        }
    }


    /// <summary>
    /// Adds no members of its own. Being of this type is what makes GetResultCondition join the
    /// entry with And.
    /// </summary>
    [Serializable]
    public class QCBAndCondition : QCBCondition
    {
        public QCBAndCondition(UMQDConditionBase yUMQDConditionBase)
            : base(yUMQDConditionBase)
        {
        }

        public QCBAndCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params object[] yParameters)
            : base(yAlias, yColumnName, yOperatorTyp, yParameters)
        {
        }

        public QCBAndCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, ICollection yArray)
            : base(yAlias, yColumnName, yOperatorTyp, yArray)
        {
        }
    }

    /// <summary>
    /// Adds no members of its own. GetResultCondition checks for this type to join the entry with
    /// Or instead of And.
    /// </summary>
    [Serializable]
    public class QCBOrCondition : QCBCondition
    {
        public QCBOrCondition(UMQDConditionBase yUMQDConditionBase)
            : base(yUMQDConditionBase)
        {
        }

        public QCBOrCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, params object[] yParameters)
            : base(yAlias, yColumnName, yOperatorTyp, yParameters)
        {
        }

        public QCBOrCondition(string yAlias, string yColumnName, QCBOperatorTyp yOperatorTyp, ICollection yArray)
            : base(yAlias, yColumnName, yOperatorTyp, yArray)
        {
        }
    }
}
