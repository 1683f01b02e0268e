using System;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Abstract base for a SQL expression and also a condition 
	/// </summary>
	/// <remarks>
	/// <p>Abstract base for a SQL expression and also a condition.
	/// These entities can have Parameters which have a lifetime longer
	/// than these queryparts, because they emit reusable SQL extracts.</p>
	/// <p>They allow to have Parameters which are fixed and may not be replaced in
	/// the command and such parameters which act as placeholders for IN-Lists that
	/// have to be repeated to construct an IN(...) expression from a UMQDListExpression.
	/// </p>
	/// </remarks>
	[Serializable]
	public abstract class UMQDBase: IXmlNodeSaveable
	{
		/// <summary>
		/// New objects start with every capability; the database driver narrows them later.
		/// </summary>
		private UMQDCapabilities _capabilities = UMQDCapabilities.All;

		/// <summary>
		/// Give a scenario dependent debug info
		/// </summary>
		/// <param name="yIndentLevel">how much to indent the result string</param>
		/// <returns>debug information as string</returns>
		public abstract string GetDebugString(int yIndentLevel);

		/// <summary>
		/// Give a scenario dependent debug info without indenting.
		/// </summary>
		public string GetDebugString()
		{
			return GetDebugString(0);
		}

		/// <summary>
		/// Returns the indentation for the given level.
		/// </summary>
		/// <param name="yIndentLevel">how much indenting to add</param>
		/// <returns>a string of yIndentLevel tab characters</returns>
		protected string Indent(int yIndentLevel)
		{
			return new string('\t',yIndentLevel);
		}

		/// <summary>
		/// capabilities set by the database driver.
		/// </summary>
		public UMQDCapabilities Capabilities
		{
			get
			{
				return _capabilities;
			}
			set
			{
				// The change handler runs only when the value actually differs, so setting the
				// same value again does not spread to child expressions.
				if (_capabilities!=value)
				{
					_capabilities=value;
					OnCapabilitiesChanged();
				}
			}
		}
		/// <summary>
		/// Override this method to be notified when capabilities have changed.
		/// </summary>
		protected abstract void OnCapabilitiesChanged();


		/// <summary>
		/// Reads the SQL-Command object from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the object from.</param>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			// A missing attribute falls back to All. The value is set directly on the field, so
			// OnCapabilitiesChanged does not run while reading.
			_capabilities=(UMQDCapabilities)XmlHelper.GetAttributeValue("Capabilities",
				UMQDCapabilities.All,yNode);
		}
		/// <summary>
		/// Writes the SQL-Command object to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the object to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("Capabilities",_capabilities,yNode,yDocument);
		}
	}
}
