/*
 * Property-grid converter that trims the properties shown for a calendar inside a
 * DateTimePickerAdv. When that picker's calendar is in picker mode, it lists MonthCalendarAdv
 * properties except AllowSelection, Culture and SizeToFit. Every other case falls back to
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace CALNETEC.Windows.Forms.Tools
{
	#region MonthCalendarAdvConverter Class
	/// <summary>
	/// Support the ability to debold picker, year, and today in MonthCalendarAdv
	/// </summary>
	public class MonthCalendarAdvConverter : ExpandableObjectConverter
	{
		
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection props;			
			// The context can be null outside a designer; only a DateTimePickerAdv instance takes
			// the filtered path.
			if(context != null && context.Instance is DateTimePickerAdv)
			{
				// Properties come from the MonthCalendarAdv type, not from the runtime type of
				// value.
				props = TypeDescriptor.GetProperties(typeof(MonthCalendarAdv), attributes);
				if(((DateTimePickerAdv)context.Instance).Calendar.DateTimePickerCalendar)
				{
					try
					{
						ArrayList al = new ArrayList();
												
						for(int i = 0; i < props.Count; i++)
						{
							// Matching is by DisplayName, so a property whose display name is
							// changed would no longer be excluded.
							if(props[i].DisplayName != "AllowSelection" && props[i].DisplayName != "Culture" && props[i].DisplayName != "SizeToFit")
							{
								al.Add(props[i]);
							}
						}
						// If building the array throws, the catch leaves props as the full
						// unfiltered list.
						props = new PropertyDescriptorCollection((PropertyDescriptor[])al.ToArray(typeof(PropertyDescriptor)));
					}
					catch
					{
					}
				}
				return props;
			}
			else
				return base.GetProperties (context, value, attributes);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Returning true makes the grid show the property as expandable.
			return true;
		}
	}
	#endregion
}
