/*
 * Top-level serializable container for saved GUI state that holds one collection of per-form
 * states. Custom serialization writes that collection under a single key. The private
 * deserialization constructor reads it back from the same key and replaces the default empty
 * collection.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Description of GUIState.
  /// </summary>
  [Serializable]
  public sealed class GUIState : System.Runtime.Serialization.ISerializable
  {
    public MDIFormStateCollection MDIFormStateCollection = new MDIFormStateCollection();
    public GUIState()
    {
    }
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      info.AddValue("MDIFormStateCollection", this.MDIFormStateCollection, typeof(MDIFormStateCollection));
    }

    private GUIState(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      this.MDIFormStateCollection = (MDIFormStateCollection)info.GetValue("MDIFormStateCollection", typeof(MDIFormStateCollection));
    }
  }
}
