using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Column settings of all list views of a form, one ListViewSettings per list view, matched
	/// by the list view's name.
	/// </summary>
	[Serializable]
	public class ListViewSettingsCollection : CollectionBase
	{
		/// <summary>
		/// Replaces the content with the settings of every list view found in the form.
		/// </summary>
		public void CollectFromForm(Form yForm)
		{
			List.Clear();
			if (yForm == null)
			{
				return;
			}
			foreach (ListView listView in FindListViews(yForm))
			{
				ListViewSettings settings = new ListViewSettings();
				if (settings.GetSettings(listView))
				{
					List.Add(settings);
				}
			}
		}

		/// <summary>
		/// Gives each list view of the form the settings stored under its name.
		/// </summary>
		public void ApplyToForm(Form yForm)
		{
			if (yForm == null)
			{
				return;
			}
			foreach (ListView listView in FindListViews(yForm))
			{
				foreach (ListViewSettings settings in List)
				{
					if (settings.ListViewName == listView.Name)
					{
						settings.ApplySettings(listView);
						break;
					}
				}
			}
		}

		private static ArrayList FindListViews(Control yParent)
		{
			ArrayList result = new ArrayList();
			foreach (Control control in yParent.Controls)
			{
				if (control is ListView)
				{
					result.Add(control);
				}
				result.AddRange(FindListViews(control));
			}
			return result;
		}
	}
}
