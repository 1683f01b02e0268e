/*
 * Wraps an HTML select element whose options are child HTMLDropDownOption objects, so the option
 * list and the selection both live in the tag's Objects collection rather than in separate fields.
 * Items rebuilds that collection and preselects the first option; SelectedIndices then walks the
 * same options by position to set or read their selected flag. Enabled, AllowMultiple and Size map
 * directly onto the disabled, multiple and size attributes. Because the SelectedIndices setter
 * reads AllowMultiple, multiple mode has to be switched on before indices are applied, which is
 * the order the constructor follows.
 */
using System;

namespace CALNETEC.HTML
{
	public class HTMLDropDown:HTMLTag
	{
		
		/// <summary>
		/// Items must be assigned before SelectedIndices, because the indices are applied to the
		/// options Items has just created.
		/// </summary>
		public HTMLDropDown(string yID, string[] yItems, int[] ySelectedIndices)	
			: base("select")
		{
			//bis zu jetzt ist es immer sinnvoll
			Size = 1;
			// Multiple mode is turned on only when more than one index is passed, so a single
			// index or null gives a one-choice list.
			AllowMultiple = ySelectedIndices != null && ySelectedIndices.Length > 1; 
			Items = yItems;
			SelectedIndices = ySelectedIndices;
		}

  /// <summary>
  /// Options are counted in their own order and any other child object is skipped, so an option's
  /// position here matches its index in SelectedIndices.
  /// </summary>
  public string[] Items
  {
   get
   {
    System.Collections.Generic.List<string> 
			 itemList        = new System.Collections.Generic.List<string>();
    foreach (HTMLObject obj                      in Objects)
     if (obj is HTMLDropDownOption)
      itemList.Add(((HTMLDropDownOption)obj).Value);

    return itemList.ToArray();    
   }
   set
   {
    // Every child object is removed, not only options; assigning null leaves the list empty.
    Objects.Clear();      
    if (value != null)
    {
     //das erste mal!
     HTMLDropDownOption firstItem = null;
     foreach (string text         in value)
     {
      HTMLDropDownOption item = new HTMLDropDownOption(text); 
      Objects.Add(item);

      if (firstItem == null) firstItem = item;
     }

     // The first option starts out selected, so a fresh list always has a selection until
     // SelectedIndices says otherwise.
     if (firstItem != null) firstItem.Selected = true;
    }
   }
  }

	public int[] SelectedIndices 
	{
		get
		{
			System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
			
			//liste nach selected = true fragen
			int itemIndex = 0;
   // Example: options A, B, C with only B selected give {1}, since the counter advances only on
   // options.
   foreach (HTMLObject obj in Objects)
    if (obj is HTMLDropDownOption)
    {
     if (((HTMLDropDownOption)obj).Selected) result.Add(itemIndex);
     itemIndex++;
    }
			
			return result.ToArray();
		}
		set
		{
			if (value == null)
			{
				// Null is treated as the array {0} and run through the same logic, so the first
				// option becomes selected.
				SelectedIndices = new int[1];
				return;
			}

			int i = 0;
			HTMLDropDownOption firstItem = null;
			bool hasBeenSet = false;
			// Read once before the loop, so the mode cannot change while options are being
			// updated.
			bool allowMultiple = AllowMultiple;
			
			foreach (HTMLObject obj in Objects)
				if (obj is HTMLDropDownOption)
				{
					HTMLDropDownOption item = (HTMLDropDownOption)obj;
					
					// In single mode the first option, in list order, whose index appears in the
					// array wins and later options are not touched. Example: options A, B, C and
					// value {2, 0}: A (index 0) matches and is selected, and B and C keep their
					// previous flags. In multiple mode every option is set to match the array, and
					// if no index fits, none stays selected.
					if (allowMultiple || !hasBeenSet)
					{
						// A touched option is selected exactly when its index was passed in, so the
						// first option preselected by Items is cleared unless requested.
						item.Selected = System.Array.IndexOf(value, i) >= 0;
						if (item.Selected)                           hasBeenSet = true;
					}
					
					i++;
					if (firstItem == null) firstItem = item;
				}
			
			//erstes selektieren wenn sonst nichts selektiert ist.
			if (!allowMultiple && firstItem != null && !hasBeenSet) firstItem.Selected = true;
		}
	}

		/// <summary>
		/// True whenever the disabled attribute is absent; setting false writes
		/// disabled="disabled".
		/// </summary>
		public bool Enabled
		{
			get { return !Attributes.Exists("disabled"); }
			set 
			{
				if (!value) Attributes.Ensure("disabled").Value = "disabled";
				else Attributes.Remove("disabled");
			}
		}

  
		public bool AllowMultiple
		{
			get { return Attributes.Exists("multiple"); }
			set
			{
				if (value) Attributes.Ensure("multiple").Value = "multiple";
				else Attributes.Remove("multiple");
			}
		}

		
		/// <summary>
		/// Values of 1 or less remove the attribute, and the getter passes 1 as its fallback, so a
		/// plain one-line list round-trips as 1.
		/// </summary>
		public int Size
		{
			get { return CALNETEC.Common.DataHelpers.ConvertToInt(Attributes["size"], 1); }
			set 
			{
				if (value <= 1) Attributes.Remove("size");
				else Attributes["size"] = value.ToString();
			}
		}
		
	}
}
