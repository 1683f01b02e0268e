/*
 * Column of date drop-down cells whose template getter builds a fresh default
 * PELMETRADateDropDownCell on every read.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRADateDropDownColumn : DataGridViewColumn {
		//-- constructors ------------------------------------------------------------------------------------
		public PELMETRADateDropDownColumn()
			: base(new PELMETRADateDropDownCell()) {
		}
		public override object Clone() {
			PELMETRADateDropDownColumn aClone = base.Clone() as PELMETRADateDropDownColumn;
			return aClone;
		}

		//-- properties -------------------------------------------------------------------------------------
		public override DataGridViewCell CellTemplate {
			get {
				// A template stored through the setter is kept by the base but never returned
				// here. Settings made on a template that was read are lost on the next read.
				return new PELMETRADateDropDownCell();
			}
			set {
				// Ensure that the cell used for the template is a PELMETRADateDropDownCell.
				if (value != null &&
					!value.GetType().IsAssignableFrom(typeof(PELMETRADateDropDownCell))) {
					throw new InvalidCastException("Must be a PELMETRADateDropDownCell");
				}
				base.CellTemplate = value;
			}
		}
	}
}
