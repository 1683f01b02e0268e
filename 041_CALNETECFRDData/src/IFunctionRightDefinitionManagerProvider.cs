/*
 * Lets a component expose its function right definition manager as a read-only property.
 */
namespace CALNETEC.FRD.Data {

    public interface IFunctionRightDefinitionManagerProvider {

        IFunctionRightDefinitionManager FunctionRightDefinitionManager {
            get;
        }
    }
}
