/*
 * Abstract base for named identities keyed by a Guid: equality and hashing use only the ID, and
 * sorting falls back to the name when IDs differ. It supports IEditableObject editing, where
 * BeginEdit stores a clone in _oldData, CancelEdit restores ID and name from it, and EndEdit
 * discards it.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Common.Infos;

[Serializable]
public abstract class SecurityIdentity : IComparable, IIDTaintedObject, IEditableObject
{
    /// <summary>
    /// Snapshot taken by BeginEdit; a non-null value means an edit is open.
    /// </summary>
    protected SecurityIdentity _oldData;

    private Guid _id = Guid.Empty;

    private string _name = "<unbenannt>";

    protected SecurityIdentity()
    {
    }

    protected SecurityIdentity(SecurityIdentity yOtherIdentity)
    {
        ImportFrom(yOtherIdentity);
    }

    internal SecurityIdentity(Guid yID, string yName)
    {
        if (yName == string.Empty)
        {
            throw new ArgumentException("Der Name der Identität darf nicht leer sein!", "yName");
        }
        // Unlike the Name setter, this constructor stores the name without passing it through
        // DataHelpers.PadIdentityName.
        _id = yID;
        _name = yName;
    }

    public Guid ID => _id;

    public string Name
    {
        get => _name;
        set
        {
            if (value == string.Empty)
            {
                throw new ArgumentException("Der Name der Identität darf nicht leer sein!", "Name");
            }
            _name = DataHelpers.PadIdentityName(value);
        }
    }

    public virtual void ImportFrom(SecurityIdentity yIdentity)
    {
        _id = yIdentity._id;
        _name = yIdentity._name;
    }

    public virtual SecurityIdentity Clone()
    {
        return DeepCloner.CloneWithSerialize(this);
    }

    public override int GetHashCode()
    {
        return ID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Only IDs count, so two identities with the same ID but different names are equal,
        // matching GetHashCode.
        return obj is SecurityIdentity && ID == (obj as SecurityIdentity).ID;
    }

    public static bool operator ==(SecurityIdentity ySID1, SecurityIdentity ySID2)
    {
        // The cast to object forces reference comparison, avoiding recursion into this operator;
        // two nulls give true.
        if (ySID1 == (object)ySID2)
        {
            return true;
        }
        // A null left side with a non-null right side gives false.
        return (object)ySID1 != null && ySID1.Equals(ySID2);
    }

    public static bool operator !=(SecurityIdentity ySID1, SecurityIdentity ySID2)
    {
        return !(ySID1 == ySID2);
    }

    public int CompareTo(object obj)
    {
        if (obj is SecurityIdentity securityIdentity)
        {
            if (ID == securityIdentity.ID)
            {
                return 0;
            }
            // Different IDs are ordered by name, case-insensitively, so names such as "Admin" and
            // "admin" compare as 0 even with different IDs.
            return string.Compare(Name, securityIdentity.Name, ignoreCase: true);
        }
        // Any non-identity argument, including null, sorts before this instance.
        return 1;
    }

    public virtual bool InEditMode => _oldData != null;

    public virtual void EndEdit()
    {
        _oldData = null;
    }

    public virtual void CancelEdit()
    {
        if (InEditMode)
        {
            // Only ID and name are restored here; any extra state in a derived class needs an
            // override to be rolled back.
            _id = _oldData._id;
            _name = _oldData._name;
            _oldData = null;
        }
    }

    public virtual void BeginEdit()
    {
        // The guard keeps the first snapshot if BeginEdit is called again during an open edit.
        if (!InEditMode)
        {
            _oldData = Clone();
        }
    }
}
