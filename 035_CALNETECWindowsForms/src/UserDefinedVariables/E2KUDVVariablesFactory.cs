/*
 * Creates user-defined variables by their C# type. GetDataTypeVariable maps a definition class to
 * its E2KUDVDataType by exact type comparison. CreateVariable passes that data type and a scope to
 * E2KUDVDefinitionBase.NewDefinition, casts the result back to T, sets the name, caption, help
 * text and default expression, and then runs an optional customization callback. The typed
 * Create...Variable methods fix T and forward their arguments unchanged, without a callback.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.UserDefinedVariables;
using System;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################

	public static class E2KUDVVariablesFactory
	{
		// ================================================================================================

        public static E2KUDVDataType GetDataTypeVariable<T>()
        {
            // The comparisons test exact type equality, so a subclass of a listed class is not
            // matched and falls through to Undefined.
            Type typ = typeof(T);

            if (typ == typeof(E2KUDVTextVariable))
            {
                return E2KUDVDataType.Text;
            }
            if (typ == typeof(E2KUDVMultiLineTextVariable))
            {
                return E2KUDVDataType.MultiLineText;
            }
            if (typ == typeof(E2KUDVDateVariable))
            {
                return E2KUDVDataType.Date;
            }
            if (typ == typeof(E2KUDVCurrencyVariable))
            {
                return E2KUDVDataType.Currency;
            }
            if (typ == typeof(E2KUDVIntegerVariable))
            {
                return E2KUDVDataType.Integer;
            }
            if (typ == typeof(E2KUDVDoubleVariable))
            {
                return E2KUDVDataType.Double;
            }
            if (typ == typeof(E2KUDVSingleSelectionVariable))
            {
                return E2KUDVDataType.SingleSelection;
            }
            if (typ == typeof(E2KUDVMultiSelectionVariable))
            {
                return E2KUDVDataType.MultiSelection;
            }
            if (typ == typeof(E2KUDVBooleanVariable))
            {
                return E2KUDVDataType.Boolean;
            }
            if (typ == typeof(E2KUDVThreeStateVariable))
            {
                return E2KUDVDataType.ThreeState;
            }
            if (typ == typeof(E2KUDVGroupDefinition))
            {
                return E2KUDVDataType.Group;
            }
            if (typ == typeof(E2KUDVMessageDefinition))
            {
                return E2KUDVDataType.Message;
            }
            // Returned for any type not listed above, and that value is then passed on to
            // NewDefinition by CreateVariable.
            return E2KUDVDataType.Undefined;
        }

		public static T CreateVariable<T>(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "", E2KUDVScopeType yScope = E2KUDVScopeType.Public,
			Action<T> yCustomize = null
			) where T : E2KUDVVariableBase
		{
            // If NewDefinition's result is not a T, the 'as' cast gives null and setting Name on
            // the next line throws a NullReferenceException.
            T tVar = (E2KUDVDefinitionBase.NewDefinition(GetDataTypeVariable<T>(), yScope) as T);
            tVar.Name = yName;
			tVar.Caption = yCaption;
			tVar.HelpText = yHelpText;
            // The default expression is set after name, caption and help text, and it is the empty
            // string when the argument is omitted.
            tVar.SetDefaultValue(yDefaultValueExpression);

            // yCustomize runs last, so it sees the fully set-up variable and can override any
            // value assigned above. For example, passing v => v.Caption = "X" to
            // CreateVariable<E2KUDVIntegerVariable>("Count", "Anzahl", "5") returns a variable
            // with caption "X" and default expression "5".
            if (yCustomize != null)
            {
                yCustomize.Invoke(tVar);
            }
			return tVar;
		}

		// ===  E2KUDVTextVariable  =======================================================================
		public static E2KUDVTextVariable CreateTextVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "", 
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			// Worked path: CreateTextVariable("Kunde", "Kunde") gets Text from
			// GetDataTypeVariable, calls NewDefinition(Text, Public), and sets empty help text and
			// an empty default expression. Each typed method below follows the same pattern with
			// its own T.
			return CreateVariable<E2KUDVTextVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVMultiLineTextVariable CreateMultiLineTextVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVMultiLineTextVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVIntegerVariable CreateIntegerVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "", 
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVIntegerVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVCurrencyVariable CreateCurrencyVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVCurrencyVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVDoubleVariable CreateDoubleVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVDoubleVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVDateVariable CreateDateVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVDateVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVBooleanVariable CreateBooleanVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVBooleanVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVThreeStateVariable CreateThreeStateVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVThreeStateVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		public static E2KUDVSingleSelectionVariable CreateSingleSelectionVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVSingleSelectionVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}
		/// <summary>
		/// As in every typed shorthand, no customization callback is passed. To adjust other
		/// settings at creation, call CreateVariable directly with yCustomize.
		/// </summary>
		public static E2KUDVMultiSelectionVariable CreateMultiSelectionVariable(string yName, string yCaption, string yDefaultValueExpression = "", string yHelpText = "",
			E2KUDVScopeType yScope = E2KUDVScopeType.Public)
		{
			return CreateVariable<E2KUDVMultiSelectionVariable>(yName, yCaption, yDefaultValueExpression, yHelpText, yScope);
		}

// ================================================================================================

	}

// ################################################################################################

}
