/*
 * Column of PELMETRAIntegerCell cells that keeps its own MaxInputLength value and limits which
 * cell types may serve as its template.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRAIntegerColumn : DataGridViewColumn {
		//-- properties -------------------------------------------------------------------------------------
		[DefaultValue(Int16.MaxValue)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int MaxInputLength {
			get {
				// The field starts at Int16.MaxValue, which is 32767 and matches the DefaultValue
				// attribute, so the designer writes a value only when it differs.
				return _maxInputLength;
			}
			set {
				_maxInputLength = value;
			}
		}		
		//-- constructors -----------------------------------------------------------------------------------
		public PELMETRAIntegerColumn()
			: base(new PELMETRAIntegerCell()) {
		}

		public override object Clone() {
			PELMETRAIntegerColumn aClone = base.Clone() as PELMETRAIntegerColumn;
			// MaxInputLength lives in a column field rather than in the template, so the clone
			// needs it copied here.
			aClone.MaxInputLength = MaxInputLength;
			return aClone;
		}

		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			set {
				// Ensure that the cell used for the template is a PELMETRAIntegerCell.
				if (value != null &&
					!value.GetType().IsAssignableFrom(typeof(PELMETRAIntegerCell))) {
					// The message names a different type than the check, which accepts
					// PELMETRAIntegerCell.
					throw new InvalidCastException("Must be a DGVIntegerCell");
				}
				// Reached by null as well as by the accepted cell types.
				base.CellTemplate = value;
			}
		}
		//-- members ---------------------------------------------------------------------------------
		private Int32 _maxInputLength = Int16.MaxValue;
	}
}
