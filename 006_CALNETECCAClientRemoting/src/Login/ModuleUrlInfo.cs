/*
 * Serializable holder for a module's name, its type name and its list of URLs. Import copies
 * another instance's values into this one.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.CAClient.Remoting.Login
{
	[Serializable()]
	public class ModuleUrlInfo
	{
		private string _moduleName = string.Empty;
		private string[] _moduleUrls = new string[] { };
		private string _moduleTypeName = string.Empty;

		public ModuleUrlInfo()
		{
        }

		public string ModuleName
		{
			get
			{
				return this._moduleName;
			}
			set
			{
				this._moduleName = value;
			}
		}

		public string[] ModuleUrls
		{
			get
			{
				return this._moduleUrls;
			}
			set
			{
				this._moduleUrls = value;
			}
		}

		public string ModuleTypeName
		{
			get
			{
				return this._moduleTypeName;
			}
			set
			{
				this._moduleTypeName = value;
			}
		}

		public virtual void Import(ModuleUrlInfo yOtherObject)
		{
			this._moduleName = yOtherObject._moduleName;
			// The URLs are copied into a new array, so later changes to the source array's slots
			// do not show up here. A null source array makes the List constructor throw.
			this._moduleUrls = new List<string>(yOtherObject._moduleUrls).ToArray();
			this._moduleTypeName = yOtherObject._moduleTypeName;
		}
	}
}
