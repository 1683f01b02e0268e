using System;
using System.Reflection;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Diagnostics
	{
	/// <summary>
	/// Debug-Log der Oberfläche: Einträge werden nur für eingeschaltete Kategorien
	/// (<see cref="PELMETRADebugClass"/>) aufgenommen; angezeigt werden sie im
	/// <see cref="PELMETRAFormDebugLog"/>.
	/// </summary>
	public class PELMETRADebugLog : PELMETRADiagnoseLogBase
		{
		private PELMETRADebugClassCollection _classes = new PELMETRADebugClassCollection();

		/// <summary>
		/// Alle in <see cref="PELMETRADebugClass"/> vorgegebenen Kategorien werden ausgeschaltet
		/// angemeldet.
		/// </summary>
		public PELMETRADebugLog()
			{
			foreach (FieldInfo lField in typeof(PELMETRADebugClass).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
				if (lField.IsLiteral && lField.FieldType == typeof(string))
					_classes.RegisterClass((string)lField.GetValue(null));
				}
			}

		public PELMETRADebugClassCollection Classes { get { return _classes; } }

		/// <summary>
		/// Die Logdatei, in die <see cref="DebugLog"/> schreibt.
		/// </summary>
		public string LogChannelPath { get { return DebugLog.LogFileName; } }

		/// <summary>
		/// Nimmt den Eintrag nur auf, wenn das Log aktiv und die Kategorie eingeschaltet ist; sonst
		/// wird der Text gar nicht erst formatiert.
		/// </summary>
		public string AddIfActive(string yClass, string yText, params object[] yArgs)
			{
			return AddIfCondition(IsActive && _classes.IsActive(yClass), yClass, yText, yArgs);
			}

		/// <summary>
		/// Wie AddIfActive; ein aufgenommener Eintrag wird zusätzlich in den Log-Kanal geschrieben.
		/// </summary>
		public string AddIfActive(DebugLog.LogChannel yLogChannel, string yClass, string yText, params object[] yArgs)
			{
			string sText = AddIfActive(yClass, yText, yArgs);
			if (sText != "")
				DebugLog.WriteLine(yLogChannel, "{0}: {1}", yClass, sText);
			return sText;
			}

		/// <summary>
		/// Schaltet eine Kategorie ein oder aus; eine unbekannte wird dabei angemeldet.
		/// </summary>
		public void SetDebugLogOption(string yClassName, bool yActive)
			{
			if (_classes.Contains(yClassName))
				_classes[yClassName].Active = yActive;
			else
				_classes.RegisterClass(yClassName, yActive);
			}

		protected override PELMETRABaseForm OnPELMETRACreateLogForm()
			{
			return new PELMETRAFormDebugLog(this);
			}
		}
	}
