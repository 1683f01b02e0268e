/*
 * Ordered list of saved form states keyed by their Name. CollectSettings captures a form and adds
 * or replaces its entry. ApplySettings looks up the entry by GUIStateName for FormWithManagedState
 * forms and by Name otherwise, and does nothing if no entry matches. Serialization writes the
 * count and then each entry under an indexed key, and deserialization reads them back in the same
 * order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Description of MDIFormStateCollection.
  /// </summary>
  [Serializable]
  public class MDIFormStateCollection : IEnumerable, System.Runtime.Serialization.ISerializable
  {
    private ArrayList _innerlist = new ArrayList();
    public MDIFormStateCollection()
    {
    }
    public void Clear()
    {
      this._innerlist.Clear();
    }
    /// <summary>
    /// An entry with the same Name is replaced in place and keeps its position; otherwise the new
    /// entry is appended. Through Set, a repeated name never adds a second entry.
    /// </summary>
    public void Set(MDIFormState yMDIFormState)
    {
      int index;
      if ((index = IndexOf(yMDIFormState.Name)) >= 0)
      {
        this._innerlist[index] = yMDIFormState;
      }
      else
      {
        this._innerlist.Add(yMDIFormState);
      }
    }
    public void Remove(string yFormName)
    {
      int index;
      if ((index = IndexOf(yFormName)) >= 0)
      {
        this._innerlist.RemoveAt(index);
      }
    }
    public MDIFormState Get(string yFormName)
    {
      MDIFormState entry = null;
      int index;
      if ((index = IndexOf(yFormName)) >= 0)
      {
        entry = (MDIFormState)this._innerlist[index];
      }
      return entry;
    }
    public void ApplySettings(Form yForm)
    {
      MDIFormState entry = null;
      if (yForm is FormWithManagedState)
      {
        entry = this.Get(((FormWithManagedState)yForm).GUIStateName);
      }
      else
      {
        entry = this.Get(yForm.Name);
      }
      if (entry != null)
      {
        entry.ApplySettings(yForm);
      }
    }

    public void CollectSettings(Form yForm)
    {
      MDIFormState entry = MDIFormState.CollectSettings(yForm);
      if (entry != null)
      {
        this.Set(entry);
      }
    }
    /// <summary>
    /// Linear scan that returns the index of the first entry whose Name equals yFormName, or -1 if
    /// none does. A null name matches only an entry whose Name is also null.
    /// </summary>
    int IndexOf(string yFormName)
    {
      int returnValue = 0;
      foreach (MDIFormState entry in this._innerlist)
      {
        if (entry.Name == yFormName)
        {
          return returnValue;
        }
        returnValue++;
      }
      return -1;
    }
    public IEnumerator GetEnumerator()
    {
      return this._innerlist.GetEnumerator();
    }

    #region ISerializable
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      info.AddValue("Anzahl", this._innerlist.Count);

      int i = 0;
      foreach (MDIFormState entry in this._innerlist)
      {
        info.AddValue("Item" + i.ToString(), entry, typeof(MDIFormState));
        i++;
      }
    }

    /// <summary>
    /// Reads keys Item0 through Item(count-1); with a count of 2 it reads Item0 and then Item1.
    /// </summary>
    protected MDIFormStateCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      int i, count = info.GetInt32("Anzahl");
      for (i = 0; i < count; i++)
      {
        this._innerlist.Add(info.GetValue("Item" + i.ToString(), typeof(MDIFormState)));
      }
    }
    #endregion
  }
}
