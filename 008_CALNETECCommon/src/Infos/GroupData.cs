/*
 * Models a security group that adds a parent id, a principle flag and a description to
 * SecurityIdentity. ImportFrom copies the base fields, and copies these three only when the source
 * is also a GroupData. CancelEdit restores the three fields from the saved _oldData and then lets
 * the base finish cancelling, but only while InEditMode is set.
 */
using System;

namespace CALNETEC.Common.Infos
{
    /// <summary>
    /// GroupData.
    /// </summary>
    [Serializable()]
    public class GroupData : SecurityIdentity
    {
        private Guid _parentID = Guid.Empty;
        private bool _isPrinciple = false;
        private String _description = string.Empty;

        /// <summary>
        /// GroupData.
        /// </summary>
        protected GroupData()
        {
        }

        /// <summary>
        /// GroupData.
        /// </summary>
        /// <param name="yID"></param>
        /// <param name="yName"></param>
        public GroupData(Guid yID, string yName)
            : base(yID, yName)
        {
        }

        #region public members
        /// <summary>
        /// ParentID.
        /// </summary>
        public Guid ParentID
        {
            get { return _parentID; }
            set { _parentID = value; }
        }

        /// <summary>
        /// IsPrinciple.
        /// </summary>
        public bool IsPrinciple
        {
            get { return _isPrinciple; }
            set { _isPrinciple = value; }
        }

        /// <summary>
        /// Description.
        /// </summary>
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yIdentity"></param>
        public override void ImportFrom(SecurityIdentity yIdentity)
        {
            base.ImportFrom(yIdentity);
            GroupData groupData = yIdentity as GroupData;
            // A source that is not a GroupData leaves the parent id, flag and description
            // unchanged; only the base fields are taken over.
            if (groupData != null)
            {
                _parentID = groupData._parentID;
                _isPrinciple = groupData._isPrinciple;
                _description = groupData._description;
            }
        }
        #endregion
        #region SecurityIdentity Overrides

        /// <summary>
        /// CancelEdit.
        /// </summary>
        public override void CancelEdit()
        {
            if (InEditMode)
            {
                // The result is used without a null check, so _oldData must hold a GroupData
                // whenever InEditMode is true.
                GroupData data = _oldData as GroupData;
                _parentID = data._parentID;
                _isPrinciple = data._isPrinciple;
                _description = data._description;
                // The fields are restored from _oldData first, and only then does the base cancel
                // run.
                base.CancelEdit();
            }
        }

        #endregion
    }
}
