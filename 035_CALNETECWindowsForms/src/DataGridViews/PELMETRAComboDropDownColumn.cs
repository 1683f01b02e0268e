using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRAComboDropDownColumn : DataGridViewColumn {
		//-- constructors ------------------------------------------------------------------------------------
		public PELMETRAComboDropDownColumn()
			: base(new PELMETRAComboDropDownCell()) {
		}

		/// <summary>
		/// The clone of the cell template copies the items and the autocomplete settings. Where the
		/// base clone only shares the template reference, the clone gets its own copy of it here.
		/// </summary>
		public override object Clone() {
			PELMETRAComboDropDownColumn aClone = base.Clone() as PELMETRAComboDropDownColumn;
			if (aClone.CellTemplate == CellTemplate) {
				aClone.CellTemplate = CellTemplate.Clone() as DataGridViewCell;
			}
			return aClone;
		}

		//-- properties -------------------------------------------------------------------------------------------

		/// <summary>
		/// Liefert die CellTemplate als PELMETRAComboDropDownCell.
		/// Diese property darf NICHT benutzt werden, falls die entsprechende Spalte Designer-verwaltet ist.
		/// </summary>
		public PELMETRAComboDropDownCell CellTemplateAsPELMETRAComboDropDownCell {
			get { return CellTemplate as PELMETRAComboDropDownCell; }
		}

		/// <summary>
		/// Liefert bzw. setzt das Muster der Zellen.
		/// </summary>
		public override DataGridViewCell CellTemplate {
			get { return base.CellTemplate; }
			set {
				// Ensure that the cell used for the template is a PELMETRAComboDropDownCell.
				if (value != null &&
					!value.GetType().IsAssignableFrom(typeof(PELMETRAComboDropDownCell))) {
					throw new InvalidCastException("Must be a PELMETRAComboDropDownCell");
				}
				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Items, autocomplete mode and autocomplete source are all held by the cell template, so
		/// each of them fails if the template is not a PELMETRAComboDropDownCell.
		/// </summary>
		public List<Object> Items {
			get { return this.CellTemplateAsPELMETRAComboDropDownCell.Items; }
		}

		public AutoCompleteSource AutoCompleteSource {
			get { return this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteSource; }
			set { this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteSource = value; }
		}

		public AutoCompleteMode AutoCompleteMode {
			get { return this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteMode; }
			set { this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteMode = value; }
		}

		public AutoCompleteStringCollection AutoCompleteCustomSource {
			get { return this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteCustomSource; }
			set { this.CellTemplateAsPELMETRAComboDropDownCell.AutoCompleteCustomSource = value; }
		}
	}
}
