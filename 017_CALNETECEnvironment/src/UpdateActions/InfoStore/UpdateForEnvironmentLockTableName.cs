/*
 * Second environment update step. It overrides only UpdateId, so after the initial update has run
 * it reruns the inherited structure update with every table from TableStructuresForEnvironment.
 */
using CALNETEC.Update.Shared;
using System;

namespace CALNETEC.Environment.UpdateActions.InfoStore
{
    [RunUpdate("{76B492D9-A7B7-477a-A1AF-F34A50F1E3F1}", "{36C08B67-5C97-45f3-B644-4DE507497B0C}", 2,
         "Environment: LockLog TableName")]
    [RunUpdateDependency("{29950916-5829-4173-B235-53B3047BF369}", "Initialupdate des Environments")]
    public class UpdateForEnvironmentLockTableName : InitialUpdateForEnvironment
    {
        public UpdateForEnvironmentLockTableName()
        {
        }
        /// <summary>
        /// Matches the id in this class's own attribute; without this override the class would
        /// report the initial update's id.
        /// </summary>
        public override Guid UpdateId
        {
            get
            {
                return new Guid("{76B492D9-A7B7-477a-A1AF-F34A50F1E3F1}");
            }
        }
    }
}
