using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CALNETEC.Windows.Forms.Design
{
	/// <summary>
	/// Edits a flags enum in the property grid: a drop-down list with a check box for each flag.
	/// </summary>
	public class EnumFlagsEditor : UITypeEditor
	{
		public EnumFlagsEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if(editorService == null || value == null || !value.GetType().IsEnum)
				return value;

			Type enumType = value.GetType();
			long current = Convert.ToInt64(value);
			CheckedListBox list = new CheckedListBox();
			list.CheckOnClick = true;
			list.BorderStyle = BorderStyle.None;
			foreach(object flag in Enum.GetValues(enumType))
			{
				long bits = Convert.ToInt64(flag);
				// A zero value (such as None) is no flag of its own.
				if(bits == 0)
					continue;
				list.Items.Add(flag, (current & bits) == bits);
			}
			editorService.DropDownControl(list);

			long result = 0;
			foreach(object flag in list.CheckedItems)
				result |= Convert.ToInt64(flag);
			list.Dispose();
			return Enum.ToObject(enumType, result);
		}
	}
}
