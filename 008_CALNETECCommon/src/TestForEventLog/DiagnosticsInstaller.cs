/*
 * Diagnostic installer whose Install, Commit, Rollback and Uninstall each call the base Installer
 * step and then show a message box. The box lists the state dictionary and the context parameters.
 * Install shows the state both before and after the base call, so entries added by the base step
 * can be compared.
 */
namespace TestForEventLog
{
	using System;
	using System.Collections;
	using System.Configuration.Install;
	using System.Text;
	using System.Windows.Forms;

	public class DiagnosticsInstaller : Installer
	{
		public DiagnosticsInstaller () : base() {}
			
		public override void Install(IDictionary stateSaver) 
		{
			ShowState ("Install(before base)", stateSaver); 
			base.Install(stateSaver); 
			ShowState ("Install(after base)", stateSaver); 
		}

		public override void Rollback(IDictionary savedState) 
		{ 
			base.Rollback(savedState);
			ShowState ("Rollback", savedState); 
		}

		public override void Commit(IDictionary savedState) 
		{ 
			base.Commit(savedState); 
			ShowState ("Commit", savedState);
		} 

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
			ShowState("Uninstall", savedState);
		}
			
		private void ShowState (string yMethodName, IDictionary yState) 
		{ 
			StringBuilder sb = new StringBuilder(); 
			if (yState != null) 
			{
				sb.Append("Auflistung des States:\r\n"); 
				sb.Append(ShowIDictionary(yState, 1)); 
			} 
			else 
			{ 
				sb.Append("Es wurde kein State übergeben.\r\n"); 
			} 
			if (base.Context != null) 
			{ 
				sb.Append("Auflistung der Context-Parameter:\r\n"); 
				foreach (string key in base.Context.Parameters.Keys) 
				{ 
					sb.AppendFormat("\t{0}={1}\r\n", key, base.Context.Parameters[key]); 
				} 
			} 
			else 
			{ 
				sb.Append("Es wurde kein Context übergeben.\r\n"); 
			}
			MessageBox.Show(sb.ToString(), "Methode " + yMethodName, MessageBoxButtons.OK); 
		} 
		private string ShowIDictionary(IDictionary yDict, int yTabs) 
		{ 
			StringBuilder sb = new StringBuilder(); 
			foreach (DictionaryEntry de in yDict) 
			{ 
				sb.Append(ShowValue(de.Key, de.Value, yTabs, -1)); 
			} 
			return sb.ToString(); 
		} 
			
		/// <summary>
		/// Formats one value recursively. A dictionary gets a header line, and its entries are
		/// shown one tab deeper. Any other collection gets a "(key[count])" header, and each
		/// element is shown one tab deeper under the key plus its zero-based index. Anything else
		/// prints as key=value, and yIndex -1 means no index suffix. Example: key "A" holding a
		/// two-element list at depth 1 prints "\t(A[2])", then "\t\tA0=…" and "\t\tA1=…".
		/// </summary>
		private string ShowValue(object yKey, object yValue, int yTabs, int yIndex)
		{ 
			StringBuilder sb = new StringBuilder(); 
			string indexInfo = string.Empty; 
			if (yIndex >= 0) 
			{ 
				indexInfo = yIndex.ToString(); 
			}
			string tabRow = new string('\t', yTabs);
			if (yValue is IDictionary) 
			{ 
				sb.AppendFormat(tabRow + "{0}{1}:\r\n", yKey, indexInfo); 
				sb.Append(ShowIDictionary((IDictionary) yValue, yTabs + 1));
			} 
			else if (yValue is ICollection) 
			{ 
				ICollection col = (ICollection) yValue;
				sb.AppendFormat(tabRow + "({0}[{1}])\r\n", yKey, col.Count); 
				int i = 0;
				foreach (object o in col) 
				{ 
					sb.Append(ShowValue(yKey, o, yTabs + 1, i));
					i++; 
				} 
			} 
			else 
			{ 
				sb.AppendFormat(tabRow + "{0}{1}={2}\r\n", yKey, indexInfo, yValue); 
			} 
			return sb.ToString(); 
		} 
	}
}
