using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
   /// <summary>
   /// Contains extensions for Drag and Drop.
   /// </summary>
   public static class DragDropExtensions
   {
		/// <summary>
		/// Determines whether the data stored in this instance is associated with,
		/// or can be converted to, the specified type.
		/// </summary>
		/// <param name="yDataObject">IDataObject to use</param>
		/// <param name="yType">The type of data for which to check.</param>
		/// <returns>true if the data stored in this instance is associated with, or can be converted to, the specified type; otherwise, false.</returns>
		public static bool PELMETRAGetDataPresent(this IDataObject yDataObject, Type yType)
		{
			// Any exception from the data object, such as a COM failure during drag and drop, is
			// treated as "not present", so these checks never throw.
			bool result = false;

			try
			{
				result = yDataObject.GetDataPresent(yType);
			}
			catch
			{ }

			return result;
		}

		/// <summary>
		/// Determines whether the data stored in this instance is associated with the specified format.
		/// </summary>
		/// <param name="yDataObject">IDataObject to use</param>
		/// <param name="yFormat">format to check for</param>
		/// <returns>true if the data stored in this object is associated with, or can be converted to, the specified format; otherwise, false.</returns>
		public static bool PELMETRAGetDataPresent(this IDataObject yDataObject, string yFormat)
		{
			bool result = false;

			try
			{
				// Same as above, but for a named format. Any failure counts as false.
				result = yDataObject.GetDataPresent(yFormat);
			}
			catch
			{ }

			return result;
		}

      /// <summary>
		/// Determines whether the data stored in this instance is associated with the specified format.
      /// </summary>
      /// <param name="yDataObject">IDataObject to use</param>
      /// <param name="yFormat">format to check for</param>
		/// <param name="yAutoConvert">
		/// true to retrieve data in the specified format if the data stored in this instance is in a different format; 
		/// otherwise, false to check if there is data in the exact format specified by the format parameter.
		/// </param>
		/// <returns>true if the data stored in this object is associated with, or can be converted to, the specified format; otherwise, false.</returns>
		public static bool PELMETRAGetDataPresent(this IDataObject yDataObject, string yFormat, bool yAutoConvert)
		{
			bool result = false;

			try
			{
				// With yAutoConvert false, only data already stored in exactly this format counts.
				result = yDataObject.GetDataPresent(yFormat, yAutoConvert);
			}
			catch
			{ }

			return result;
		}
	}
}
