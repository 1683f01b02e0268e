/*
 * Groups the colour pairs applied to warning, error and exception log rows and their previews.
 * Warnings default to an empty pair, which the list item takes as keeping the default colours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
namespace CALNETEC.Windows.Forms.Diagnostics
{
	[Serializable]
	public class PELMETRADiagnoseLogColorPairs
		{
		private PELMETRAColorPair _warningColor = PELMETRAColorPair.Empty;
		public PELMETRAColorPair WarningColor
			{
			get { return _warningColor; }
			set { _warningColor = value; }
			}

		private PELMETRAColorPair _errorColor = new PELMETRAColorPair(Color.Maroon, Color.Empty);
		/// <summary>
		/// Hidden from the property grid and from designer code generation, unlike WarningColor.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAColorPair ErrorColor
			{
			get { return _errorColor; }
			set { _errorColor = value; }
			}

		private PELMETRAColorPair _exceptionColor = new PELMETRAColorPair(Color.Maroon, Color.LemonChiffon);
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAColorPair ExceptionColor
			{
			get { return _exceptionColor; }
			set { _exceptionColor = value; }
			}
		}
}
