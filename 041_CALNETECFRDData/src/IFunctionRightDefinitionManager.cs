/*
 * Contract for storing and listing function right definitions, with errors reported through an
 * ExceptionListener.
 */
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FRD.Data {

    public interface IFunctionRightDefinitionManager {

        bool EnsureFunctionRights(FunctionRightDefinition[] yFunctionRights, ExceptionListener yListener);

        FunctionRightDefinition[] GetFunctionRights(ExceptionListener yListener);
    }
}
