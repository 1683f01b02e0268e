/*
 * Design-time code generation for a form's control collection that leaves the command dock bars
 * out of the generated code. A provider hands ControlCollection types to a custom CodeDom
 * serializer, which takes the controller's four dock bars off the host form, lets the default
 * collection serializer do the work, and then puts the bars back. The shared bDockBarsRemoved flag
 * marks that the bars are off the form. It also makes the provider return null, so the manager's
 * nested lookup reaches the default serializer instead of this class again. Two type converters
 * turn AutoCompleteDataColumnInfo and AutoCompleteTarget values into constructor-based
 * InstanceDescriptors.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;
using CALNETEC.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms.Tools.Design {
   public sealed class CBSerializationProvider : IDesignerSerializationProvider {
      private FormCollectionCodeDomSerializer cdsFormCollection;

      public CBSerializationProvider(IProvideController controllerSource) {
         cdsFormCollection = new FormCollectionCodeDomSerializer(
            controllerSource
            );
      }

      /// <summary>
      /// Returns the shared serializer for ControlCollection and any subclass of it, and null for
      /// everything else; serializerType is not checked.
      /// </summary>
      public object GetSerializer(
         IDesignerSerializationManager manager,
         object currentSerializer,
         Type objectType,
         Type serializerType) {

         // While the flag is set, null is returned so the manager falls back to the default
         // serializer. Without this, the lookups in Deserialize and Serialize would return this
         // class to itself and recurse.
         if (!cdsFormCollection.bDockBarsRemoved) {
            if (objectType != null && (objectType == typeof(Control.ControlCollection) || objectType.IsSubclassOf(typeof(Control.ControlCollection)))) {                  
               return cdsFormCollection;
            }
         }

         return null;
      }

      public void Dispose() {
         if (cdsFormCollection != null)
            cdsFormCollection.Dispose();
         cdsFormCollection = null;
      }
   }

   public sealed class FormCollectionCodeDomSerializer : CodeDomSerializer {
      private IProvideController controllerSource;
      /// <summary>
      /// Internal so the provider can read it. It is true while the bars are off the form or during
      /// a nested serializer lookup.
      /// </summary>
      internal bool bDockBarsRemoved = false;

      public FormCollectionCodeDomSerializer(IProvideController controllerSource) {
         this.controllerSource = controllerSource;
      }

      /// <summary>
      /// Reading back needs no special handling, so the default collection serializer does the
      /// work. The removed flag is set for its lookup, so GetSerializer does not hand back this
      /// class.
      /// </summary>
      public override object Deserialize(IDesignerSerializationManager manager, object codeObject) {
         bool bDockBarsRemovedBefore = this.bDockBarsRemoved;
         this.bDockBarsRemoved = true;
         CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(
            typeof(Control.ControlCollection),
            typeof(CodeDomSerializer)
         );
         // The previous value is restored rather than set to false, so a lookup made while the
         // bars are off does not clear the flag.
         this.bDockBarsRemoved = bDockBarsRemovedBefore;

         return codeDomSerializer.Deserialize(
            manager, 
            codeObject
         );
      }

      public override object Serialize(IDesignerSerializationManager manager, object obj) {
         CommandBarController controller = controllerSource.Controller;

         // The remove and re-add path runs only once per nesting and only when a controller
         // exists. Otherwise the call goes straight to the default serializer.
         if (!this.bDockBarsRemoved && controller != null) {
            // Layout suspension and the window lock apply only when the form's window handle is
            // not zero, so the removal and re-adding do not cause visible redraws.
            if (controller.HostForm.Handle != IntPtr.Zero) {
               controller.HostForm.SuspendLayout();
               NativeMethods.LockWindowUpdate(controller.HostForm.Handle);
            }

            // This must come before the lookup. Removing the bars sets the flag, which makes
            // GetSerializer return null so the manager supplies the default serializer.
            RemoveUnserializableChildControls(controller);

            CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(
               typeof(Control.ControlCollection),
               typeof(CodeDomSerializer)
            );
            object output = codeDomSerializer.Serialize(manager, obj);

            // Re-adding clears the flag, so later collection serializations go through this class
            // again.
            ReaddUnserializableChildControls(controller);

            if (controller.HostForm.Handle != IntPtr.Zero) {
               // Passing IntPtr.Zero to LockWindowUpdate releases the lock set above.
               NativeMethods.LockWindowUpdate(IntPtr.Zero);
               controller.HostForm.ResumeLayout();
            }

            return output;
         }
         else {
            // The removed flag is set for the lookup, so GetSerializer does not hand back this class.
            bool bDockBarsRemovedBefore = this.bDockBarsRemoved;
            this.bDockBarsRemoved = true;
            CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(
               typeof(Control.ControlCollection),
               typeof(CodeDomSerializer)
            );
            this.bDockBarsRemoved = bDockBarsRemovedBefore;
            return codeDomSerializer.Serialize(manager, obj);
         }
      }

      /// <summary>
      /// Each of the four bars is removed only if the controller returns one. The flag guard stops
      /// a second call from removing them again before they are re-added.
      /// </summary>
      public void RemoveUnserializableChildControls(CommandBarController controller) {
         if (!this.bDockBarsRemoved) {
            ICBControllerDesignerInvoke controllerDesignerInvoke = controller;
            CommandDockBar cdbLeft = controllerDesignerInvoke.GetCommandDockBarL();
            if (cdbLeft != null)
               controller.HostForm.Controls.Remove(cdbLeft);

            CommandDockBar cdbRight = controllerDesignerInvoke.GetCommandDockBarR();
            if (cdbRight != null)
               controller.HostForm.Controls.Remove(cdbRight);

            CommandDockBar cdbTop = controllerDesignerInvoke.GetCommandDockBarT();
            if (cdbTop != null)
               controller.HostForm.Controls.Remove(cdbTop);

            CommandDockBar cdbBottom = controllerDesignerInvoke.GetCommandDockBarB();
            if (cdbBottom != null)
               controller.HostForm.Controls.Remove(cdbBottom);

            this.bDockBarsRemoved = true;
         }
      }

      /// <summary>
      /// Controls.Add appends each bar to the end of the collection, in the order left, right, top,
      /// bottom. ResetDockBarZOrder is then called, and the flag is cleared last.
      /// </summary>
      public void ReaddUnserializableChildControls(CommandBarController controller) {
         if (this.bDockBarsRemoved) {
            ICBControllerDesignerInvoke controllerDesignerInvoke = controller;
            CommandDockBar cdbLeft = controllerDesignerInvoke.GetCommandDockBarL();
            if (cdbLeft != null)
               controller.HostForm.Controls.Add(cdbLeft);

            CommandDockBar cdbRight = controllerDesignerInvoke.GetCommandDockBarR();
            if (cdbRight != null)
               controller.HostForm.Controls.Add(cdbRight);

            CommandDockBar cdbTop = controllerDesignerInvoke.GetCommandDockBarT();
            if (cdbTop != null)
               controller.HostForm.Controls.Add(cdbTop);

            CommandDockBar cdbBottom = controllerDesignerInvoke.GetCommandDockBarB();
            if (cdbBottom != null)
               controller.HostForm.Controls.Add(cdbBottom);

            controller.ResetDockBarZOrder();

            this.bDockBarsRemoved = false;
         }
      }

      /// <summary>
      /// Only drops the controller reference. A later Serialize call would then fail when it reads
      /// controllerSource.Controller.
      /// </summary>
      public void Dispose() {
         this.controllerSource = null;
      }
   }

   public class DataColumnInfoConverter : TypeConverter {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
         if (destinationType == typeof(InstanceDescriptor)) {
            return true;
         }
         return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
         if (destinationType == typeof(InstanceDescriptor)) {
            // For example, a column with header "Name" and minimum width 80 becomes a call to the
            // (string, int, bool) constructor with "Name", 80 and true. The third argument is
            // always true whatever the value holds.
            AutoCompleteDataColumnInfo shortcutItemInfo = (AutoCompleteDataColumnInfo)value;
            System.Reflection.ConstructorInfo constructorInfo = typeof(AutoCompleteDataColumnInfo).GetConstructor(
               new Type[] { typeof(string), typeof(int), typeof(bool) }
            );
            return new InstanceDescriptor(constructorInfo, new object[] { 
               shortcutItemInfo.ColumnHeaderText,
               shortcutItemInfo.MinColumnWidth,
               true } 
            );
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }
   }

   public class AutoCompleteTargetConverter : TypeConverter {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
         if (destinationType == typeof(InstanceDescriptor)) {
            return true;
         }
         return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
         if (destinationType == typeof(InstanceDescriptor)) {
            // Generated code recreates the target through the (Control, AutoCompleteModes)
            // constructor, from its EditControl and AutoCompleteMode properties.
            AutoCompleteTarget autoCompleteTarget = (AutoCompleteTarget)value;
            System.Reflection.ConstructorInfo constructorInfo = typeof(AutoCompleteTarget).GetConstructor(
               new Type[] { typeof(Control), typeof(AutoCompleteModes) }
            );
            return new InstanceDescriptor(constructorInfo, new object[] { 
               autoCompleteTarget.EditControl,
               autoCompleteTarget.AutoCompleteMode } 
            );
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }
   }
}
