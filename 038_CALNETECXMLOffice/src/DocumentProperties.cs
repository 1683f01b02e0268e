using System;
using System.Xml;
using System.Globalization;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.XML.Office
{
	/// <summary>
	/// Resonsible for handling office:DocumentProperties.
	/// </summary>
	public class DocumentProperties
	{		private XmlNode          _propsRootNode;
		/// <summary>
		/// Where all these custom things go, since office:DocumentProperties does not support this.
		/// </summary>
		private XmlNode          _customRootNode;

		/// <summary>
		/// The names of DocumentProperties' child elements, that need to be deleted.
		/// They are either too privacy-invasive or will confuse the recipient, or both.
		/// </summary>
		private string[] _elementNamesToDelete = new string[]
			                                           {
				                                           "Revision", "TotalTime", "Pages", "Words", "Characters",
				                                           "PresentationFormat", "Guid", "HyperlinkBase", "Bytes", "Lines", "Paragraphs", "CharactersWithSpaces",
				                                           "Version", "AppName",
				                                           };
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yPropertiesRootNode">The o:DocumentProperties Elements node.</param>
		/// <param name="yCustomRootNode">The node for custom properties.</param>
		public DocumentProperties(XmlNode yPropertiesRootNode, XmlNode yCustomRootNode)
		{
			// The constructor keeps references to both nodes without copying them, so every getter
			// and setter reads and edits the caller's XML document directly.
			_propsRootNode  = yPropertiesRootNode;
			_customRootNode = yCustomRootNode;
			// The unwanted elements are stripped as soon as the object is built, so they are gone
			// from the document before any property is read or written.
			this.DeleteUnusedElements();
		}
		#region Document properties
        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
	        // Missing elements are returned as an empty string, not null. Callers therefore cannot
	        // tell an absent Title from an empty one.
	        get { return GetPropertyValue("Title", "", _propsRootNode); }
	        set { SetPropertyValue("Title", value, _propsRootNode); }
        }
        /// <summary>
        /// Subject
        /// </summary>
        public string Subject
        {
	        get { return GetPropertyValue("Subject", "", _propsRootNode); }
	        set { SetPropertyValue("Subject", value, _propsRootNode); }
        }
        /// <summary>
        /// Autor
        /// </summary>
        public string Author
        {
	        get { return GetPropertyValue("Author", "", _propsRootNode); }
	        set { SetPropertyValue("Author", value, _propsRootNode); }
        }
        /// <summary>
        /// Keywords
        /// </summary>
        public string Keywords
        {
	        get { return GetPropertyValue("Keywords", "", _propsRootNode); }
	        set { SetPropertyValue("Keywords", value, _propsRootNode); }
        }
        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
	        get { return GetPropertyValue("Description", "", _propsRootNode); }
	        set { SetPropertyValue("Description", value, _propsRootNode); }
        }
        /// <summary>
        /// Zuletzt geändert von ...
        /// </summary>
        public string LastAuthor
        {
	        get { return GetPropertyValue("LastAuthor", "", _propsRootNode); }
	        set { SetPropertyValue("LastAuthor", value, _propsRootNode); }
        }
        /// <summary>
        /// LastPrinted
        /// </summary>
        public DateTime LastPrinted
        {
	        // DateTime.MinValue means the element is missing or could not be parsed as a date.
	        get { return GetDateTimePropertyValue("LastPrinted", DateTime.MinValue, _propsRootNode); }
	        set { SetDateTimePropertyValue("LastPrinted", value, _propsRootNode); }
        }
        /// <summary>
        /// Created
        /// </summary>
        public DateTime Created
        {
	        get { return GetDateTimePropertyValue("Created", DateTime.MinValue, _propsRootNode); }
	        set { SetDateTimePropertyValue("Created", value, _propsRootNode); }
        }
        /// <summary>
        /// LastSaved
        /// </summary>
        public DateTime LastSaved
        {
	        get { return GetDateTimePropertyValue("LastSaved", DateTime.MinValue, _propsRootNode); }
	        set { SetDateTimePropertyValue("LastSaved", value, _propsRootNode); }
        }
        /// <summary>
        /// Category
        /// </summary>
        public string Category
        {
	        get { return GetPropertyValue("Category", "", _propsRootNode); }
	        set { SetPropertyValue("Category", value, _propsRootNode); }
        }
        /// <summary>
        /// Manager
        /// </summary>
        public string Manager
        {
	        get { return GetPropertyValue("Manager", "", _propsRootNode); }
	        set { SetPropertyValue("Manager", value, _propsRootNode); }
        }
        /// <summary>
        /// Company
        /// </summary>
        public string Company
        {
	        get { return GetPropertyValue("Company", "", _propsRootNode); }
	        set { SetPropertyValue("Company", value, _propsRootNode); }
        }
        #endregion

        #region Hilfsfunktionen
        /// <summary>
        /// Retrieves the inner text of a specific property child.
        /// </summary>
        /// <param name="yPropertyElementName">Name of property element.</param>
        /// <param name="yDefaultValue">Value returned if property element was not found.</param>
        /// <param name="yRootNode">Node where to search.</param>
        /// <returns>Value of the property element, or default value if it could not be found.</returns>
        private string GetPropertyValue(string yPropertyElementName, string yDefaultValue, XmlNode yRootNode)
        {
	        // Only the element's presence is checked. An element that exists but is empty returns
	        // "", not yDefaultValue.
	        string myResult = yDefaultValue;
	        XmlNode propNode = XmlHelper.GetSubNodeWithNamespace(yPropertyElementName, OfficeNS.NSURIOffice, yRootNode);
	        if (propNode != null)
	        {
		        myResult = propNode.InnerText;
	        }
	        return myResult;
        }
        /// <summary>
        /// Sets the inner text of a specific property child.
        /// </summary>
        /// <param name="yPropertyElementName">Name of property element.</param>
        /// <param name="yValue">Value to set.</param>
        /// <param name="yRootNode">Node where to search.</param>
        private void SetPropertyValue(string yPropertyElementName, string yValue, XmlNode yRootNode)
        {
	        // Any exception is logged and swallowed, so a failed set leaves the document as it was
	        // and the caller is not told.
	        try
	        {
		        // The element is created under yRootNode in the Office namespace if it does not
		        // exist yet, so setting a property also adds it.
		        XmlNode propNode = XmlHelper.EnsureSubNodeWithNamespace(yPropertyElementName, OfficeNS.NSURIOffice, yRootNode, yRootNode.OwnerDocument);
		        propNode.InnerText = yValue;
	        }
	        catch (Exception ex)
	        {
		        DebugLogE.WriteLine("Fehler:\r\n" + "{0}", new ExceptionInfo(ex));
	        }
        }
        /// <summary>
        /// Removes the named Office-namespace child if it is present. Nothing happens when it is
        /// absent, and failures are only logged.
        /// </summary>
        private void RemovePropertyValue(string yPropertyElementName, XmlNode yRootNode)
        {
	        try
	        {
		        XmlNode propNode = XmlHelper.GetSubNodeWithNamespace(yPropertyElementName, OfficeNS.NSURIOffice, yRootNode);
		        if (propNode != null)
		        {
			        yRootNode.RemoveChild(propNode);
		        }
	        }
	        catch (Exception ex)
	        {
		        DebugLogE.WriteLine("Fehler:\r\n" + "{0}", new ExceptionInfo(ex));
	        }
        }
        /// <summary>
        /// Retrieves the inner text of a specific property child, and parses it to a DateTime object.
        /// </summary>
        /// <param name="yPropertyElementName">Name of property element.</param>
        /// <param name="yDefault">Value returned if property element was not found.</param>
        /// <param name="yRootNode">Node where to search.</param>
        /// <returns>Value of the property element, or default value if it could not be found.</returns>
        private DateTime GetDateTimePropertyValue(string yPropertyElementName, DateTime yDefault, XmlNode yRootNode)
        {
	        DateTime myResult = yDefault;
	        // An empty or missing element yields "" here, which the trimmed-empty check below
	        // turns into yDefault without trying to parse it.
	        string myTmpVal = GetPropertyValue(yPropertyElementName, "", yRootNode);
	        if (
		        !myTmpVal.IsNullOrEmptyTrimmed()
		        && DateTime.TryParseExact(myTmpVal, new[] {"u", "U", "M", "yyyy-MM-ddTHH:mm:ssZ", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fffZ", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mmZ", "yyyy-MM-ddTHH:mm"}, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime myDateTime)
	        )
	        {
		        // The stored UTC value is returned as local time. For example,
		        // "2004-03-01T10:00:00Z" comes back as 11:00 on a machine at UTC+1.
		        myResult = myDateTime.ToLocalTime();
	        }
	        return myResult;
        }
        /// <summary>
        /// Sets the inner text of a specific property child to a formatted DateTime value.
        /// </summary>
        /// <param name="yPropertyElementName">Name of property element.</param>
        /// <param name="yValue">Value to set.</param>
        /// <param name="yRootNode">Node where to search.</param>
        private void SetDateTimePropertyValue(string yPropertyElementName, DateTime yValue, XmlNode yRootNode)
        {
	        // Instead of storing a placeholder date, a value that passes IsNeutralBisDatum deletes
	        // the element.
	        if (yValue.IsNeutralBisDatum())
	        {
		        RemovePropertyValue(yPropertyElementName, yRootNode);
	        }
	        else
	        {
		        // Values are stored in UTC, matching the assumption the getter makes when it
		        // parses them.
		        DateTime value = yValue.ToUniversalTime();
		        SetPropertyValue(yPropertyElementName, FormatDateTimeWert(value), yRootNode);
	        }
        }
        #endregion

        private string FormatDateTimeWert(DateTime yValue)
        {
	        // The output always has whole-second precision and a trailing Z. For example,
	        // 2004-03-01 10:00:00.750 UTC is written as "2004-03-01T10:00:00Z", so milliseconds
	        // are lost.
	        return DataHelpers.ToUniversalTime(yValue).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Deletes properties from DocumentProperties that are abundant or privacy-invasive
        /// </summary>
        private void DeleteUnusedElements()
        {
	        // Each name is looked up once in the Office namespace. Elements with the same local
	        // name in other namespaces are left alone.
	        foreach (string elementName in this._elementNamesToDelete)
	        {
		        XmlNode elementNode = XmlHelper.GetSubNodeWithNamespace(elementName, OfficeNS.NSURIOffice, _propsRootNode);
		        if (elementNode != null)
		        {
			        _propsRootNode.RemoveChild(elementNode);
		        }
	        }
        }

    }
}
