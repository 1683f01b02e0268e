using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
   /// <summary>
   /// EventArgs class for the DialogResult event
   /// </summary>
   public class DialogResultEventArgs : EventArgs
   {
      public DialogResult DialogResult
      {
         get;
         set;
      }
      /// <summary>
      /// Carries the chosen dialog result. Handlers may change it through the setter.
      /// </summary>
      public DialogResultEventArgs(DialogResult yDialogResult)
      {
         DialogResult = yDialogResult;
      }
   }
}
