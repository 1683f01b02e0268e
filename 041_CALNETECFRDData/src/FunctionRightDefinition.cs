/*
 * Describes one function right as a GUID, a name and a description, and provides two shared
 * built-in rights. Values are set by the constructors and can only change afterwards through
 * ImportFrom, which copies all three fields.
 */
namespace CALNETEC.FRD.Data {

    [System.Serializable()]
    public class FunctionRightDefinition {

        /// <summary>
        /// This is a single shared instance, so every caller gets the same object and ImportFrom on
        /// it changes it for everyone.
        /// </summary>
        public static FunctionRightDefinition SupervisorRight {
            get { return _supervisorRight; }
        }

        public static FunctionRightDefinition SystemmandantRight {
            get { return _systemMandant; }
        }

        public System.Guid ID {
            get { return _id; }
        }

        public string Name {
            get { return _name; }
        }

        public string Description {
            get { return _description; }
        }

        //static:

        private static FunctionRightDefinition _supervisorRight =
            new FunctionRightDefinition(new System.Guid("{1F5DC065-1001-456b-B922-997400C5D61C}"),
                "Allgemein: Supervisor", "Dem Benutzer wird wie dem Supervisor vertraut.");

        private static FunctionRightDefinition _systemMandant =
            new FunctionRightDefinition(new System.Guid("{D1CBD3FB-209F-4df3-8BA7-E29B11807799}"),
                "Allgemein: Systemmandant", "Der Benutzer darf sich beim Systemmandanten anmelden.");

        //members:

        private System.Guid _id = System.Guid.Empty;

        /// <summary>
        /// These defaults stay only when the protected constructor is used, which leaves empty
        /// strings rather than null.
        /// </summary>
        private string _name = string.Empty;

        private string _description = string.Empty;

        //construction destructin:

        protected FunctionRightDefinition() {
        }

        public FunctionRightDefinition(System.Guid yID, string yName, string yDescription) {
            _id = yID;
            _name = yName;
            _description = yDescription;
        }

        public FunctionRightDefinition(FunctionRightDefinition yOther) {
            // A null argument throws NullReferenceException inside ImportFrom, because that method
            // reads its fields directly.
            ImportFrom(yOther);
        }

        //manipulation:

        public virtual void ImportFrom(FunctionRightDefinition yDefinition) {
            _id = yDefinition._id;
            _name = yDefinition._name;
            _description = yDefinition._description;
        }
    }
}
