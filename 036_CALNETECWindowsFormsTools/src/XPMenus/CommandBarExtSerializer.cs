namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	using System;
	using System.Drawing;
	using System.Runtime.Serialization;
	using CALNETEC.Documentation;

	/// <summary>
	/// Provides a mechanism to allow serialization of a <see cref="CommandBar"/> to a stream.
	/// </summary>
	[Serializable]
	[DocumentationExclude]
	public class CommandBarExtSerializer : ISerializable, ICommandBarSerializer
	{
		/// <summary>
		/// The largest size of a docked <see cref="CommandBar"/>.
		/// </summary>
		protected int nMaxLength;

		/// <summary>
		/// The smallest size of a <see cref="CommandBar"/>.
		/// </summary>
		protected int nMinLength;

		/// <summary>
		/// The <see cref="CommandBarDockState"/> of the <see cref="CommandBar"/>.
		/// </summary>
		protected CommandBarDockState cbDockState;

		/// <summary>
		/// The row offset direction.
		/// </summary>
		protected int nRowOffsetDir;

		/// <summary>
		/// The index within a row of docked <see cref="CommandBarItem"/>s.
		/// </summary>
		protected int nRCIndex;

		/// <summary>
		/// The float location of the parent toolbar.  
		/// </summary>
		protected Point ptFloat;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBarExtSerializer"/> class.
		/// </summary>
		public CommandBarExtSerializer()
		{
		}

		/// <summary>
		/// Fills this <see cref="CommandBarExtSerializer"/> data object with the data of a <see cref="CommandBar"/>.
		/// </summary>
		/// <param name="cbar">The <see cref="CommandBar"/> whose data will be used.</param>
		public void GetCommandBarData(CommandBar cbar)
		{
			// Only the location of FloatBounds is captured; the floating size is not kept.
			nMaxLength = cbar.nMaxLength;
			nMinLength = cbar.nMinLength;
			cbDockState = cbar.cbarDockState;
			nRowOffsetDir = cbar.nRowOffsetDir;
			nRCIndex = cbar.nRCIndex;
			ptFloat = cbar.FloatBounds.Location;
		}

		/// <summary>
		/// Sets the internal variables of a specified <see cref="CommandBar"/> based on the data
		/// represented in this <see cref="CommandBarExtSerializer"/> object.
		/// </summary>
		/// <param name="cbar">The <see cref="CommandBar"/> object to set the properties of.</param>
		public void SetCommandBarData(CommandBar cbar)
		{
			cbar.nMaxLength = nMaxLength;
			cbar.nMinLength = nMinLength;
			cbar.cbarDockState = cbDockState;
			cbar.nRowOffsetDir = nRowOffsetDir;
			// The in-direction row offset is never stored, so after a restore it starts equal to
			// the restored row offset direction.
			cbar.nRowOffsetInDir = cbar.nRowOffsetDir;
			cbar.nRCIndex = nRCIndex;
			// The restored float rectangle has zero width and height because only its location was
			// saved.
			cbar.rcFloat = new Rectangle(ptFloat.X, ptFloat.Y, 0, 0);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBarExtSerializer"/> class.
		/// </summary>
		/// <param name="info">Represents the serialization information.</param>
		/// <param name="context">Represents the context.</param>
		protected CommandBarExtSerializer(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones written in GetObjectData; renaming a key on
			// either side stops previously saved streams from loading.
			nMaxLength = info.GetInt32("MaxLength");
			nMinLength = info.GetInt32("MinLength");
			cbDockState = (CommandBarDockState)info.GetValue("CommandBarDockState", typeof(CommandBarDockState));
			nRowOffsetDir = info.GetInt32("RowOffsetDir");
			nRCIndex = info.GetInt32("RCIndex");
			ptFloat = (Point)info.GetValue("FloatLocation", typeof(Point));
		}

		#region ISerializable Members

		/// <summary>
		/// Populates a <see cref="SerializationInfo" /> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext" />) for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys are read back by name, so their order does not matter but their spelling does.
			info.AddValue("MaxLength", nMaxLength);
			info.AddValue("MinLength", nMinLength);
			info.AddValue("CommandBarDockState", cbDockState);
			info.AddValue("RowOffsetDir", nRowOffsetDir);
			info.AddValue("RCIndex", nRCIndex);
			info.AddValue("FloatLocation", ptFloat);
		}

		#endregion
	}
}
