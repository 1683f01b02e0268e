/*
 * An immutable width and height of a text area in millimetres, with pixel values worked out on
 * read through PELMETRAGraphics.
 */
using System;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	#region PELMETRARichTextBoxTextDimensions
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public struct PELMETRARichTextBoxTextDimensions
		{
		private float _widthMM;
		private float _heightMM;

		public PELMETRARichTextBoxTextDimensions(float yWidthMM, float yHeightMM)
			{
			_widthMM = yWidthMM;
			_heightMM = yHeightMM;
			}

		/// <summary>
		/// Overload choice decides the unit: int arguments pick this pixel constructor, while float
		/// arguments store millimetres as they are.
		/// </summary>
		public PELMETRARichTextBoxTextDimensions(int yWidthPx, int yHeightPx)
			{
			_widthMM = PELMETRAGraphics.E2XToWidthMM(yWidthPx);
			_heightMM = PELMETRAGraphics.E2XToWidthMM(yHeightPx);
			}

		public float WidthMM => _widthMM;

		public float HeightMM => _heightMM;

		public int WidthPx => PELMETRAGraphics.E2XToWidthPx(WidthMM);

		public int HeightPx => PELMETRAGraphics.E2XToWidthPx(HeightMM);
		}
	#endregion
	}
