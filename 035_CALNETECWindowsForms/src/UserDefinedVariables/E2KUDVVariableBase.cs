/*
 * The shown variable types derive from this class, which adds no members to E2KUDVDefinitionBase.
 */
using System;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVVariableBase : E2KUDVDefinitionBase
    {
        public E2KUDVVariableBase()
        {
        }
    }
}
