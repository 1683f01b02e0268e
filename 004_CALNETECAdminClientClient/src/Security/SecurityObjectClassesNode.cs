/*
 * Builds the console tree of security object classes, starting at
 * SecurityObjectClasses.SecurityRoot. The private constructor creates a child node for each class
 * that FindChilds returns, calling itself recursively, so the whole subtree is built at once.
 * CreateRootNode then sets Services on the root only.
 */
using CALNETEC.Common.Net;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security.Windows.Forms
{
	/// <summary>
	/// Knoten des Baums der Sicherheits-Objektklassen (Objektberechtigungen), von
	/// SecurityObjectClasses.SecurityRoot abwärts.
	/// </summary>
	public class SecurityObjectClassesNode : ConsoleNodeBase
	{
		private SecurityObjectClass _class;

		private SecurityObjectClassesNode(SecurityObjectClass yClass, int yImageIndex, int yClassImageIndex) : base(yClass.Name)
		{
			_class = yClass;
			this.ImageIndex = yImageIndex;
			this.Properties["Beschreibung"].Value = yClass.Description;
			foreach (SecurityObjectClass child in SecurityObjectClasses.FindChilds(yClass))
			{
				// Children receive yClassImageIndex for both arguments, so only the root shows
				// yImageIndex.
				this.SubNodes.Add(new SecurityObjectClassesNode(child, yClassImageIndex, yClassImageIndex));
			}
		}

		/// <summary>
		/// Der Wurzelknoten mit yImageIndex, alle Klassen darunter mit yClassImageIndex.
		/// </summary>
		public static SecurityObjectClassesNode CreateRootNode(IManagerServiceProvider yServices, int yImageIndex, int yClassImageIndex)
		{
			SecurityObjectClassesNode root = new SecurityObjectClassesNode(SecurityObjectClasses.SecurityRoot, yImageIndex, yClassImageIndex);
			root.Services = yServices;
			return root;
		}
	}
}
