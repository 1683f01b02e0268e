/*
 * Defines users, groups and fixed predefined security principals, together with typed collections
 * for user and group data built on IDTaintedCollectionBase. Copies are made through ImportFrom:
 * each class level copies its own fields after calling the base. Where the source is the same
 * type, contained collections are cloned. Edit support follows a BeginEdit, then CancelEdit or
 * EndEdit sequence. User and Group forward it to their collections, guarded by InEditMode so
 * repeated calls do nothing. UserData rolls back its own fields from the _oldData snapshot. The
 * predefined principals are rebuilt on every access and are identified only by their fixed IDs.
 */
using System;
using System.Collections;
using System.DirectoryServices;


namespace CALNETEC.Common.Infos
{
    /// <summary>
    /// A collection of UserData objects.
    /// </summary>
    [Serializable()]
    public class UserDataCollection : IDTaintedCollectionBase
    {
        /// <summary>
        /// Internal, so code outside this assembly gets instances only through the classes here,
        /// such as User.MemberOf.
        /// </summary>
        internal UserDataCollection()
        {
        }

        /// <summary>
        /// Get or Set the value at position <i>index</i>.
        /// </summary>
        /// <param name="index">The index of the item to get/set. This must lies between 0 and Count -1.</param>
        /// <returns>The <i>UserData</i> at position <i>index</i>.</returns>
        public UserData this[int index]
        {
            // Casts the stored element, so an entry that is not UserData throws
            // InvalidCastException on read.
            get { return ((UserData)(this.InnerList[index])); }
            set { this.InnerList[index] = value; }
        }

        /// <summary>
        /// Adds an <i>UserData</i> item to the collection.
        /// </summary>
        /// <param name="yUserData">The <i>UserData</i> item to add.</param>
        /// <returns>The new number of items in the collection.</returns>
        public int Add(UserData yUserData)
        {
            return InternAdd(yUserData);
        }

        /// <summary>
        /// Adds an array of UserData items to the collection.
        /// </summary>
        /// <param name="yUserDataArray">The array of UserData items to add.</param>
        public void AddRange(UserData[] yUserDataArray)
        {
            // A null array is ignored instead of throwing.
            if (yUserDataArray != null)
            {
                InternAddRange(yUserDataArray);
            }
        }
        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yOtherCollection"></param>
        public virtual void ImportFrom(UserDataCollection yOtherCollection)
        {
            // Replaces the contents with clones of the source items, so this collection shares no
            // elements with the source. A null source throws in the loop after Clear has already
            // emptied this collection.
            Clear();
            foreach (UserData userData in yOtherCollection)
            {
                // Items whose Clone does not yield UserData come through the `as` cast as null and
                // are added as null.
                UserData element = (userData.Clone()) as UserData;
                this.Add(element);
            }
        }

        /// <summary>
        /// MonitorChanges.
        /// </summary>
        protected override bool MonitorChanges
        {
            // Returns true, switching on the base class's change monitoring for this collection
            // type.
            get { return true; }
        }
    }

    /// <summary>
    /// A collection of GroupData objects.
    /// </summary>
    [Serializable()]
    public class GroupDataCollection : IDTaintedCollectionBase
    {
        internal GroupDataCollection()
        {
        }

        /// <summary>
        /// Get or Set the value at position <i>index</i>.
        /// </summary>
        /// <param name="index">The index of the item to get/set. This must lies between 0 and Count -1.</param>
        /// <returns>The <i>GroupData</i> at position <i>index</i>.</returns>
        public GroupData this[int index]
        {
            get { return ((GroupData)(this.InnerList[index])); }
            set { this.InnerList[index] = value; }
        }

        /// <summary>
        /// Adds an <i>GroupData</i> item to the collection.
        /// </summary>
        /// <param name="yGroupData">The <i>GroupData</i> item to add.</param>
        /// <returns>The new number of items in the collection.</returns>
        public int Add(GroupData yGroupData)
        {
            return InternAdd(yGroupData);
        }

        /// <summary>
        /// Adds an array of GroupData items to the collection.
        /// </summary>
        /// <param name="yGroupDataArray">The array of GroupData items to add.</param>
        public void AddRange(GroupData[] yGroupDataArray)
        {
            if (yGroupDataArray != null)
            {
                InternAddRange(yGroupDataArray);
            }
        }

        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yOtherCollection"></param>
        public virtual void ImportFrom(GroupDataCollection yOtherCollection)
        {
            Clear();
            foreach (GroupData userData in yOtherCollection)
            {
                // Same replace-with-clones scheme as the user collection; the loop variable name
                // does not change the element type.
                GroupData element = (userData.Clone()) as GroupData;
                this.Add(element);
            }
        }

        /// <summary>
        /// MonitorChanges.
        /// </summary>
        protected override bool MonitorChanges
        {
            get { return true; }
        }
    }

    /// <summary>
    /// SecurityPrinciple base class.
    /// </summary>
    [Serializable()]
    public sealed class SecurityPrinciple : SecurityIdentity
    {
        private String _description = string.Empty;
        /// <summary>
        /// Private parameterless constructor; outside code creates instances only through the
        /// internal constructor, as SecurityPrinciples does.
        /// </summary>
        private SecurityPrinciple()
        {
        }
        internal SecurityPrinciple(Guid yID, string yName, string yDescription)
            : base(yID, yName)
        {
            _description = yDescription;
        }

        #region public members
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
            // Copies the description only when the source is also a SecurityPrinciple. Other
            // identities bring just the base fields.
            SecurityPrinciple principle = yIdentity as SecurityPrinciple;
            if (principle != null)
            {
                _description = principle._description;
            }
        }
        #endregion

        #region SecurityIdentity Overrides
        /// <summary>
        /// InEditMode.
        /// </summary>
        public override bool InEditMode
        {
            get
            {
                // Always reports false, and the three edit methods below do nothing, so edits to
                // Description are never rolled back.
                return false;
            }
        }

        /// <summary>
        /// BeginEdit.
        /// </summary>
        public override void BeginEdit()
        {
        }
        /// <summary>
        /// CancelEdit.
        /// </summary>
        public override void CancelEdit()
        {
        }
        /// <summary>
        /// EndEdit.
        /// </summary>
        public override void EndEdit()
        {
        }
        #endregion
    }

    /// <summary>
    /// SecurityPrinciples.
    /// </summary>
    public class SecurityPrinciples
    {
        /// <summary>
        /// Everyone.
        /// </summary>
        public static SecurityPrinciple Everyone
        {
            get
            {
                // Every read constructs a new instance with the same fixed ID. Callers should
                // compare principals by ID, not by reference.
                return new SecurityPrinciple(new Guid("{ff3b5f88-3b78-425f-8f5c-5b4dcc7a5d02}"), "Jeder", "Vordefinierte Gruppe in der sich jeder Benutzer befindet!");
            }
        }

        /// <summary>
        /// Administrators.
        /// </summary>
        public static SecurityPrinciple Administrators
        {
            get
            {
                return new SecurityPrinciple(new Guid("{9591e203-5a3f-4f55-a3c7-483752c3bbc7}"), "Administratoren", "Vordefinierte Gruppe für die Verwaltung des Systems, die immer alle Rechte zur Verfügung hat!");
            }
        }

        /// <summary>
        /// Guests.
        /// </summary>
        public static SecurityPrinciple Guests
        {
            get
            {
                return new SecurityPrinciple(new Guid("{e4a6493f-87a6-44e5-a6b4-6302a6364009}"), "Gäste", "Vordefinierte Gruppe für Gäste im System, hat keine Rechte eingeräumt!");
            }
        }

        /// <summary>
        /// WebServiceTransport.
        /// </summary>
        public static SecurityPrinciple WebServiceTransport
        {
            get
            {
                return new SecurityPrinciple(new Guid("{222643F0-FA66-4c4a-A452-B48B3F88914E}"), "WebService-Transport", "Vordefinierte Sicherheitsgruppe für Identitäten, die beim Zugriff auf WebServices auf Transportebene authentiziert werden!");
            }
        }

        /// <summary>
        /// WebServiceUsers.
        /// </summary>
        public static SecurityPrinciple WebServiceUsers
        {
            get
            {
                return new SecurityPrinciple(new Guid("{37DA3ECE-47E4-4ba4-9343-E806D5AC64CA}"), "WebService-Benutzer", "Vordefinierte Sicherheitsgruppe für Identitäten, die sich via WebService anmelden!");
            }
        }

        /// <summary>
        /// GetPrinciples.
        /// </summary>
        /// <returns></returns>
        public static SecurityPrinciple[] GetPrinciples()
        {
            // Each property read here creates a new instance, so every call returns five fresh
            // principals in a fixed order.
            ArrayList list = new ArrayList();
            list.Add(Everyone);
            list.Add(Administrators);
            list.Add(Guests);
            list.Add(WebServiceTransport);
            list.Add(WebServiceUsers);
            SecurityPrinciple[] tmpArray = new SecurityPrinciple[list.Count];
            // Copies the whole ArrayList into a typed array starting at index 0.
            list.CopyTo(0, tmpArray, 0, list.Count);
            return tmpArray;
        }
        /// <summary>
        /// FindPrincipleByID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static SecurityPrinciple FindPrincipleByID(Guid id)
        {
            // Checks the five fixed IDs in turn, building each principal only to read its ID, and
            // returns the first match.
            SecurityPrinciple principle = null;
            principle = Everyone;
            if (principle.ID == id)
            {
                return principle;
            }
            principle = Administrators;
            if (principle.ID == id)
            {
                return principle;
            }
            principle = Guests;
            if (principle.ID == id)
            {
                return principle;
            }
            principle = WebServiceTransport;
            if (principle.ID == id)
            {
                return principle;
            }
            principle = WebServiceUsers;
            if (principle.ID == id)
            {
                return principle;
            }
            // An ID that matches none of the predefined principals yields null, not a fallback.
            return null;
        }
    }

    /// <summary>
    /// User.
    /// </summary>
    [Serializable()]
    public sealed class User : UserData
    {
        /// <summary>
        /// Starts as an empty collection. It is replaced only when ImportFrom receives another
        /// User.
        /// </summary>
        private GroupDataCollection _memberOf = new GroupDataCollection();

        private User()
        {
        }

        internal User(Guid yID, string yName)
            : base(yID, yName)
        {
        }
        #region public members
        /// <summary>
        /// AdminUserID.
        /// </summary>
        public static Guid AdminUserID
        {
            get
            {
                // Returns a new Guid value on each read, always with the same fixed content.
                return new Guid("{C4F9ABE7-1B81-4fb4-B7A2-632116B2F050}");
            }
        }
        /// <summary>
        /// MemberOf.
        /// </summary>
        public GroupDataCollection MemberOf
        {
            get { return _memberOf; }
        }

        /// <summary>
        /// FromUserData.
        /// </summary>
        /// <param name="yUserData"></param>
        /// <returns></returns>
        public static User FromUserData(UserData yUserData)
        {
            // Builds a User through the private constructor and copies the data in. A null
            // argument returns null.
            if (yUserData != null)
            {
                User user = new User();
                user.ImportFrom(yUserData);
                return user;
            }
            return null;
        }
        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yIdentity"></param>
        public override void ImportFrom(SecurityIdentity yIdentity)
        {
            base.ImportFrom(yIdentity);
            User user = yIdentity as User;
            if (user != null)
            {
                // Memberships come over only from another User. Importing plain UserData leaves
                // the current collection as it is, which is empty for a new User.
                _memberOf = user.MemberOf.Clone() as GroupDataCollection;
            }
        }
        #endregion

        #region SecurityIdentity Members

        /// <summary>
        /// BeginEdit.
        /// </summary>
        public override void BeginEdit()
        {
            // Guarding on InEditMode makes a second BeginEdit a no-op. UserData does not override
            // BeginEdit, so this reaches SecurityIdentity.
            if (!InEditMode)
            {
                base.BeginEdit();
                _memberOf.BeginEdit();
            }
        }
        /// <summary>
        /// CancelEdit.
        /// </summary>
        public override void CancelEdit()
        {
            if (InEditMode)
            {
                // The membership collection is rolled back before the base call.
                // UserData.CancelEdit checks InEditMode before restoring the fields.
                _memberOf.CancelEdit();
                base.CancelEdit();
            }
        }
        /// <summary>
        /// EndEdit.
        /// </summary>
        public override void EndEdit()
        {
            if (InEditMode)
            {
                // The membership collection is committed first, then the base edit is ended.
                _memberOf.EndEdit();
                base.EndEdit();
            }
        }
        #endregion
    }
    /// <summary>
    /// UserData.
    /// </summary>
    [Serializable()]
    public class UserData : SecurityIdentity
    {
        private String _fullName = string.Empty;

        /// <summary>
        /// An enum of flags; its default value has no flags set, so a new user is not deactivated.
        /// </summary>
        private UserProperties _properties;
        private String _description = string.Empty;
        private Guid _activeDirectoryID = Guid.Empty;
        private Guid _defaultMandantID = Guid.Empty;
        private String _securityID = "";

        /// <summary>
        /// UserData.
        /// </summary>
        protected UserData()
        {
        }

        /// <summary>
        /// UserData.
        /// </summary>
        /// <param name="yID"></param>
        /// <param name="yName"></param>
        public UserData(Guid yID, string yName)
            : base(yID, yName)
        {
        }

        #region public members
        public String FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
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
        /// ActiveDirectoryID.
        /// </summary>
        public Guid ActiveDirectoryID
        {
            get { return _activeDirectoryID; }
            set { _activeDirectoryID = value; }
        }

        public String SecurityID
        {
            get { return _securityID; }
            set { _securityID = value; }
        }

        /// <summary>
        /// DefaultMandantID.
        /// </summary>
        public Guid DefaultMandantID
        {
            get { return _defaultMandantID; }
            set { _defaultMandantID = value; }
        }

        /// <summary>
        /// Properties.
        /// </summary>
        public UserProperties Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        /// <summary>
        /// Active.
        /// </summary>
        public bool Active
        {
            // The inverse of Deactivated; both read and write the same flag in Properties.
            get { return !Deactivated; }
            set { Deactivated = !value; }
        }
        /// <summary>
        /// Deactivated.
        /// </summary>
        public bool Deactivated
        {
            // Reads the single UserDeactivated bit and ignores any other flags in Properties.
            get { return Properties.HasFlag(UserProperties.UserDeactivated); }
            set
            {
                if (value)
                {
                    // Sets only the deactivation bit. Any other flags already in Properties keep
                    // their values.
                    Properties |= UserProperties.UserDeactivated;
                }
                else
                {
                    // Clears only the deactivation bit by masking with its complement.
                    Properties &= ~UserProperties.UserDeactivated;
                }
            }
        }
        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yIdentity"></param>
        public override void ImportFrom(SecurityIdentity yIdentity)
        {
            // Copies the base fields first; the user fields follow only when the source is
            // UserData.
            base.ImportFrom(yIdentity);
            UserData userData = yIdentity as UserData;
            if (userData != null)
            {
                _fullName = userData._fullName;
                _description = userData._description;
                _activeDirectoryID = userData._activeDirectoryID;
                _securityID = userData._securityID;
                // The flags, including the deactivation bit, come across with the other fields.
                _properties = userData._properties;
                _defaultMandantID = userData._defaultMandantID;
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
                // Restores each field from the snapshot held in the inherited _oldData, then lets
                // the base finish the cancel.
                UserData data = _oldData as UserData;
                _fullName = data._fullName;
                _description = data._description;
                _activeDirectoryID = data._activeDirectoryID;
                _securityID = data._securityID;
                _properties = data._properties;
                _defaultMandantID = data._defaultMandantID;
                base.CancelEdit();
            }
        }

        #endregion
    }

    /// <summary>
    /// Group.
    /// </summary>
    [Serializable()]
    public sealed class Group : GroupData
    {
        /// <summary>
        /// Held by reference; ImportFrom copies this reference instead of cloning the parent.
        /// </summary>
        private GroupData _parent = null;

        private UserDataCollection _usersInGroup = new UserDataCollection();
        private GroupDataCollection _subGroupData = new GroupDataCollection();

        private Group()
        {
        }

        internal Group(Guid yID, string yName)
            : base(yID, yName)
        {
        }

        #region public members
        /// <summary>
        /// Parent.
        /// </summary>
        public GroupData Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// UsersInGroup.
        /// </summary>
        public UserDataCollection UsersInGroup
        {
            get { return _usersInGroup; }
        }

        /// <summary>
        /// SubGroupData.
        /// </summary>
        public GroupDataCollection SubGroupData
        {
            get { return _subGroupData; }
        }

        /// <summary>
        /// FromGroupData.
        /// </summary>
        /// <param name="yGroupData"></param>
        /// <returns></returns>
        public static Group FromGroupData(GroupData yGroupData)
        {
            if (yGroupData != null)
            {
                Group group = new Group();
                group.ImportFrom(yGroupData);
                return group;
            }
            return null;
        }

        /// <summary>
        /// ImportFrom.
        /// </summary>
        /// <param name="yIdentity"></param>
        public override void ImportFrom(SecurityIdentity yIdentity)
        {
            base.ImportFrom(yIdentity);
            Group group = yIdentity as Group;
            if (group != null)
            {
                _parent = group._parent;
                // The two member collections are cloned, so edits to this group's lists do not
                // reach the source group.
                _subGroupData = group._subGroupData.Clone() as GroupDataCollection;
                _usersInGroup = group._usersInGroup.Clone() as UserDataCollection;
            }
        }
        #endregion

        #region SecurityIdentity Members

        /// <summary>
        /// BeginEdit.
        /// </summary>
        public override void BeginEdit()
        {
            // Starts editing on the base, then on both collections. The InEditMode guard keeps a
            // repeated BeginEdit from starting a second edit.
            if (!InEditMode)
            {
                base.BeginEdit();
                _subGroupData.BeginEdit();
                _usersInGroup.BeginEdit();
            }
        }
        /// <summary>
        /// CancelEdit.
        /// </summary>
        public override void CancelEdit()
        {
            if (InEditMode)
            {
                // Rolls back subgroups, then users, then the base, in the same order as EndEdit
                // below.
                _subGroupData.CancelEdit();
                _usersInGroup.CancelEdit();
                base.CancelEdit();
            }
        }
        /// <summary>
        /// EndEdit.
        /// </summary>
        public override void EndEdit()
        {
            if (InEditMode)
            {
                _subGroupData.EndEdit();
                _usersInGroup.EndEdit();
                base.EndEdit();
            }
        }
        #endregion
    }
}
