using System;
using System.Threading;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Keeps font instances per thread, shares them by their characteristics and disposes them together.
	/// </summary>
	public class FontDisposer : IDisposable
	{
		/// <summary>
		/// Gets the executing thread referenced static FontDisposer
		/// </summary>
		public static FontDisposer StaticDisposerForCurrentThread
		{
			// Creates the disposer on first access for the thread.
			get { return GetDisposerForCurrentThread (); }
		}
		/// <summary>
		/// Gets the FontDisposer instance for the current executing thread
		/// </summary>
		public static FontDisposer GetDisposerForCurrentThread ()
		{
			return GetDisposerByManagedThreadID (Thread.CurrentThread.ManagedThreadId);
		}
		/// <summary>
		/// Gets the FontDisposer instance by the threads unique managed thread ID.
		/// If the FontDisposer does not exists, it will be created.
		/// </summary>
		public static FontDisposer GetDisposerByManagedThreadID (int yTID)
		{
			return GetDisposerByManagedThreadID (yTID, true);
		}
		/// <summary>
		/// Gets the FontDisposer instance by the threads unique managed thread ID
		/// </summary>
		/// <param name="yEnsureExists">set to true to create a disposer if it does not exists yet</param>
		public static FontDisposer GetDisposerByManagedThreadID (int yTID, bool yEnsureExists)
		{
			lock (_htDisposersByThread.SyncRoot)
			{
				// A missing ID gives null from the Hashtable indexer.
				FontDisposer yDisposer = _htDisposersByThread[yTID] as FontDisposer;
				if ((yDisposer == null) && yEnsureExists)
				{
					yDisposer = new FontDisposer ();
					_htDisposersByThread[yTID] = yDisposer;
				}
				return yDisposer;
			}
		}
		/// <summary>
		/// 	Cleans up the most recent FontDisposer instance for the thread by disposing all belonging fonts that are still in the disposer list.
		///		Usually This method has to be called at the end of the execution of a thread (i.e. a thread that uses fonts).
		///		To ensure this, Execute this method at the end of a WinForms form's event handler or in the application closing event 
		///		(the best way is to do this in the AppDomain.DomainUnload event handler )
		/// </summary>
		public static void CleanUpDisposerForCurrentThread ()
		{
			CleanUpDisposerForManagedThreadID (Thread.CurrentThread.ManagedThreadId);
		}
		/// <summary>
		/// 	Cleans up the most recent FontDisposer instance for the specified threads ID by disposing all belonging fonts that are still in the disposer list.
		///		Usually This method has to be called at the end of the execution of a thread (i.e. a thread that uses fonts).
		///		To ensure this, Execute this method at the end of a WinForms form's event handler or in the application closing event 
		///		(the best way is to do this in the AppDomain.DomainUnload event handler )
		/// </summary>
		/// <param name="yTID">the managed thread ID</param>
		public static void CleanUpDisposerForManagedThreadID (int yTID)
		{
			lock (_htDisposersByThread.SyncRoot)
			{
				// Passing false avoids creating a disposer only to remove it again.
				FontDisposer yDisposer = GetDisposerByManagedThreadID (yTID, false);
				if (yDisposer != null)
				{
					yDisposer.Dispose ();
					// After removal, the next lookup for this ID creates a fresh, empty disposer.
					_htDisposersByThread.Remove (yTID);
				}
			}
		}
		/// <summary>
		/// 	For a specific font built a key that is equal for all fonts of same family, size, height and style.
		///		Can be used to distinguish two fonts of same characteristics.
		/// </summary>
		public static string GetFontCharacteristicKey (Font yFont)
		{
			return GetFontCharacteristicKeyByPrototype (yFont, yFont.Style);
		}
		/// <summary>
		/// 	For a specific font built a key that is equal for all fonts of same family, size and height.
		///		The style of the key is taken from argument yStyle instead of the font's own style.
		/// </summary>
		public static string GetFontCharacteristicKeyByPrototype (Font yFont, FontStyle yStyle)
		{
			StringBuilder sbKey = new StringBuilder ();
			sbKey.AppendFormat ("{0},{1}pt,{2}ln", yFont.FontFamily.Name,
				yFont.SizeInPoints, yFont.Height);
			// Regular style adds nothing, so Arial 8.25pt regular with Height 13 gives
			// "Arial,8.25pt,13ln" and its bold form gives "Arial,8.25pt,13ln<Bold>".
			if (yStyle != FontStyle.Regular) sbKey.AppendFormat ("<{0}>", yStyle);
			if (yFont.IsSystemFont) sbKey.AppendFormat ("(SYS={0})", yFont.SystemFontName);
			if (yFont.Unit != GraphicsUnit.Point) sbKey.AppendFormat ("[{0}]", yFont.Unit);
			// Only charsets other than 1 are written, so keys of fonts with charset 1 stay short.
			if (yFont.GdiCharSet != 1) sbKey.AppendFormat ("GDI{0}", yFont.GdiCharSet);
			if (yFont.GdiVerticalFont) sbKey.Append ("vert");
			return sbKey.ToString ();
		}

		/// <summary>
		/// Shared by all threads and keyed by managed thread ID; access goes through a lock.
		/// </summary>
		private static Hashtable _htDisposersByThread = new Hashtable ();

		/// <summary>
		/// Maps a characteristic key to the list of font instances sharing it.
		/// </summary>
		private Hashtable _htFontHolderListsByKeyToDispose = new Hashtable ();

		public FontDisposer ()
		{
		}
		public void RegisterFontToDispose(Font yFont)
		{
			FontHolderList yHolderList = GetHolderListByFont (yFont, true);
			yHolderList.AddFont (yFont);
		}
		public void UnregisterFontToDispose(Font yFont)
		{
			string yKey;
			FontHolderList yHolderList;
			lock (_htFontHolderListsByKeyToDispose.SyncRoot)
			{
				// The key uses the font's own style, so a font stored under a different prototype
				// style is not found here.
				yHolderList = GetHolderListByFontPrototype (yFont, yFont.Style, false, out yKey);
				if (yHolderList != null)
				{
					yHolderList.RemoveFont (yFont);
					if (yHolderList.Count == 0)
					{
						// Empty lists are dropped so the table holds no dead keys; a later
						// registration creates a new list.
						_htFontHolderListsByKeyToDispose.Remove(yKey);
					}
				}
			}
		}
		private FontHolderList GetHolderListByFont (Font yFont, bool yEnsure)
		{
			return GetHolderListByFontPrototype (yFont, yFont.Style, yEnsure);
		}
		/// <summary>
		/// Gets the FontHolderList by a font instance that can act as a fontstyle prototype,
		/// meaning the FontStyle argument will be considered to pick up the correct list.
		/// This method is used to lookup fonts of same characteristics that vary in FontStyle of the calling font
		/// </summary>
		/// <param name="yFont">Font with characteristics that decide the return </param>
		private FontHolderList GetHolderListByFontPrototype(Font yFont, FontStyle yFontStyle, bool yEnsure)
		{
			string yKey = "";
			return GetHolderListByFontPrototype (yFont, yFontStyle, yEnsure, out yKey);
		}
		/// <summary>
		/// Gets the FontHolderList by a font instance that can act as a fontstyle prototype,
		/// meaning the FontStyle argument will be considered to pick up the correct list.
		/// This method is used to lookup fonts of same characteristics that vary in FontStyle of the calling font
		/// </summary>
		/// <param name="yFont">Font with characteristics that decide the return </param>
		private FontHolderList GetHolderListByFontPrototype(Font yFont, FontStyle yFontStyle, bool yEnsure, out string yKey)
		{
			lock (_htFontHolderListsByKeyToDispose.SyncRoot)
			{
				yKey = GetFontCharacteristicKeyByPrototype (yFont, yFontStyle);
				FontHolderList yHolderList = _htFontHolderListsByKeyToDispose [yKey] as FontHolderList;
				if (yEnsure && yHolderList == null)
				{
					yHolderList = new FontHolderList ();
					_htFontHolderListsByKeyToDispose [yKey] = yHolderList;
				}
				return yHolderList;
			}
		}
		/// <summary>
		/// Substitutes the argument font instance by the first font instance in the FontHolderList with a same key (i.e. same font family, size, height and FontStyle )
		/// </summary>
		public Font SubstituteByFontToDispose (Font yFont)
		{
			Font yRetFont = yFont;
			FontHolderList yHolderList = GetHolderListByFont (yFont, true);
			if (yHolderList.Count > 0)
			{
				yRetFont = yHolderList.FirstEntry;
				if (!Object.ReferenceEquals (yRetFont, yFont))
					yFont.Dispose ();
			}
			else
			{
				// With no match, the argument becomes the shared instance and this disposer takes
				// over its disposal.
				yHolderList.AddFont (yFont);
			}
			return yRetFont;
		}
		/// <summary>
		/// Substitutes the argument font instance by the first font instance in the FontHolderList with a same key (i.e. same font family, size, height and the argument FontStyle )
		/// Creates a new font instance with the argument FontStyle if no font was found as substitute
		/// </summary>
		public Font SubstituteByPrototypeAndFontStyle(Font yFont, FontStyle yFontStyle)
		{
			Font yRetFont = null;
			FontHolderList yHolderList = GetHolderListByFontPrototype (yFont, yFontStyle, true);
			if (yHolderList.Count > 0)
			{
				// The prototype is never disposed or registered here; it stays with the caller,
				// who must not dispose the returned shared font.
				yRetFont = yHolderList.FirstEntry;
			}
			else
			{
				// The new font copies family, size and unit from the prototype and gets only the
				// requested style, so its key matches the list it is stored in.
				yRetFont = new Font (yFont, yFontStyle);
				yHolderList.AddFont (yRetFont);
			}
			return yRetFont;
		}

		public void MigrateToOtherInstance (FontDisposer yFontDisposer)
		{
			lock (_htFontHolderListsByKeyToDispose.SyncRoot)
			{
				foreach (DictionaryEntry kp in _htFontHolderListsByKeyToDispose)
				{
					FontHolderList yHolderList = kp.Value as FontHolderList;
					// Instances returns a copy, so clearing the list below does not disturb this
					// loop.
					foreach (Font yFont in yHolderList.Instances)
					{
						// Fonts are moved, not disposed; from now on only the target disposer
						// releases them.
						yFontDisposer.RegisterFontToDispose (yFont);
					}
					yHolderList.Clear ();
				}
				// This disposer is empty afterwards, so disposing it later releases none of the
				// moved fonts.
				_htFontHolderListsByKeyToDispose.Clear ();
			}
		}

		public void Dispose()
		{
			lock (_htFontHolderListsByKeyToDispose.SyncRoot)
			{
				// Loops over a snapshot of the entries before the table is cleared.
				foreach (DictionaryEntry dEnt in new ArrayList (_htFontHolderListsByKeyToDispose))
				{
					FontHolderList oHolderList = dEnt.Value as FontHolderList;
					oHolderList.Dispose();
				}
				_htFontHolderListsByKeyToDispose.Clear();
			}
		}

		#region class FontHolderList

		/// <summary>
		/// Represents a list of font instances that all belong to same FontCharacteristicKey
		/// </summary>
		private class FontHolderList : IDisposable
		{
			/// <summary>
			/// Stores the font instances
			/// </summary>
			private ArrayList _alListe = new ArrayList ();
			public FontHolderList ()
			{
			}
			/// <summary>
			/// Determines if the specified font instance is already in the list
			/// </summary>
			public bool ContainsFont (Font yFont)
			{
				foreach (Font yLibFont in _alListe)
				{
					if (Object.ReferenceEquals (yFont, yLibFont))
						return true;
				}
				return false;
			}
			/// <summary>
			/// Add a font instance to the list
			/// </summary>
			public void AddFont (Font yFont)
			{
				// Identity, not equality, decides, so one instance registered twice is stored and
				// disposed once, while two equal instances are both kept.
				if (!ContainsFont (yFont))
					_alListe.Add (yFont);
			}
			/// <summary>
			/// Remove a font instance from the list
			/// </summary>
			public void RemoveFont (Font yFont)
			{
				for (int i = 0; i < _alListe.Count; i ++)
				{
					if (Object.ReferenceEquals (_alListe [i], yFont))
					{
						_alListe.RemoveAt (i);
						return;
					}
				}
			}
			/// <summary>
			/// Gets the first instance in the list or [null] if list is empty
			/// </summary>
			public Font FirstEntry
			{
				get
				{
					if (_alListe.Count > 0)
						return _alListe [0] as Font;
					else
						return null;
				}
			}
			/// <summary>
			/// Gets the count of instances in the list
			/// </summary>
			public int Count
			{
				get { return _alListe.Count; }
			}
			public Font [] Instances
			{
				// Returns a copy; changes to the list do not affect the array.
				get { return _alListe.ToArray (typeof (Font)) as Font []; }
			}
			internal void Clear ()
			{
				_alListe.Clear ();
			}
			public void Dispose ()
			{
				foreach (Font yFont in _alListe)
				{
					try
					{
						yFont.Dispose ();
					}
					finally
					{ }
				}
				_alListe.Clear ();
			}
		}

		#endregion	// class FontHolderList

	}
}
