using System;

using CALNETEC.Common;

using Microsoft.Win32;

namespace CALNETEC.CAClient.Remoting.Login
{
	public class InstallCheckData
	{
		private string _imagePath = "";
		private Version _version = new Version(0, 0, 0, 0);
		private DateTime _versionTimestamp = DateTime.MinValue;
		private DateTime _lastCheck = DateTime.MinValue;

		public InstallCheckData()
		{
		}

		public InstallCheckData(RegistryKey yKey)
			: this()
		{
			this.ReadFromRegistryKey(yKey);
		}

		public string ImagePath
		{
			get
			{
				return this._imagePath;
			}
			set
			{
				this._imagePath = value;
			}
		}

		public Version Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		public DateTime VersionTimestamp
		{
			get
			{
				return this._versionTimestamp;
			}
			set
			{
				this._versionTimestamp = value;
			}
		}

		public DateTime LastCheck
		{
			get
			{
				return this._lastCheck;
			}
			set
			{
				this._lastCheck = value;
			}
		}

		public void ReadFromRegistryKey(RegistryKey yKey)
		{
			// A value stored with a non-string kind becomes null through the "as" cast before
			// StringHelpers.IfNullEmpty is applied to it.
			this._imagePath = StringHelpers.IfNullEmpty(yKey.GetValue("ImagePath", "") as string);

			string text = StringHelpers.IfNullEmpty(yKey.GetValue("Version", "") as string);
			try
			{
				// new Version throws on text such as "" or "1", because it needs at least major
				// and minor parts. The catch turns that into 0.0.0.0.
				this._version = new Version(text);
			}
			catch
			{
				this._version = new Version(0, 0, 0, 0);
			}

			text = StringHelpers.IfNullEmpty(yKey.GetValue("VersionTimeStamp", "") as string);
			try
			{
				// If the conversion or the DateTime cast throws, the empty catch leaves the field
				// unchanged.
				this._versionTimestamp = (DateTime)XmlHelper.ConvertStringToDataType(text, DateTime.MinValue);
			}
			catch
			{
			}

			text = StringHelpers.IfNullEmpty(yKey.GetValue("LastCheck", "") as string);
			try
			{
				this._lastCheck = (DateTime)XmlHelper.ConvertStringToDataType(text, DateTime.MinValue);
			}
			catch
			{
			}
		}

		public void WriteToRegistryKey(RegistryKey yKey)
		{
			yKey.SetValue("ImagePath", this._imagePath, RegistryValueKind.String);
			yKey.SetValue("Version", this._version.ToString(), RegistryValueKind.String);
			yKey.SetValue("VersionTimeStamp", XmlHelper.ConvertToString(this._versionTimestamp, XMLFormatHint.DateTime), RegistryValueKind.String);
			yKey.SetValue("LastCheck", XmlHelper.ConvertToString(this._lastCheck, XMLFormatHint.DateTime), RegistryValueKind.String);
		}
	}
}
