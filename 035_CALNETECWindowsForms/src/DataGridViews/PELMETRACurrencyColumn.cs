/*
 * Column whose cells edit decimal amounts. Its AllowNegative, ShowCurrencySymbol and TextAlign
 * settings are not stored on the column but on its PELMETRACurrencyCell template, and each
 * property reads or writes them through CellTemplateAsPELMETRACurrencyCell. Clone carries these
 * settings into the copy's template, and the CellTemplate setter limits which cell types may
 * become the template.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRACurrencyColumn : DataGridViewColumn {
		//-- properties -------------------------------------------------------------------------------------

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool AllowNegative {
			// Reading or writing fails when the template is not a PELMETRACurrencyCell, because
			// CellTemplateAsPELMETRACurrencyCell then returns null.
			get {
				return CellTemplateAsPELMETRACurrencyCell.AllowNegative;
			}
			set {
				CellTemplateAsPELMETRACurrencyCell.AllowNegative = value;
			}
		}

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowCurrencySymbol {
			get {
				return CellTemplateAsPELMETRACurrencyCell.ShowCurrencySymbol;
			}
			set {
				CellTemplateAsPELMETRACurrencyCell.ShowCurrencySymbol = value;
			}
		}

		[DefaultValue(HorizontalAlignment.Left)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public HorizontalAlignment TextAlign {
			get {
				return CellTemplateAsPELMETRACurrencyCell.TextAlign;
			}
			set {
				CellTemplateAsPELMETRACurrencyCell.TextAlign = value;
			}
		}

		//-- constructors -----------------------------------------------------------------------------------
		public PELMETRACurrencyColumn()
			: base(new PELMETRACurrencyCell()) {
		}

		public override object Clone() {
			PELMETRACurrencyColumn aClone = base.Clone() as PELMETRACurrencyColumn;
			// These assignments go through the clone's own properties, so they land in the clone's
			// template cell and not in this column's.
			aClone.ShowCurrencySymbol = ShowCurrencySymbol;
			aClone.TextAlign = TextAlign;
			aClone.AllowNegative = AllowNegative;
			return aClone;
		}

		//-- properties -------------------------------------------------------------------------------------

		/// <summary>
		/// Liefert bzw. setzt das Muster der Zellen.
		/// </summary>
		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			set {
				// Ensure that the cell used for the template is a PELMETRACurrencyCell.
				if (value != null &&
					!value.GetType().IsAssignableFrom(typeof(PELMETRACurrencyCell))) {
					throw new InvalidCastException("Must be a PELMETRACurrencyCell");
				}
				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Liefert die CellTemplate als PELMETRACurrencyCell.
		/// Diese property darf NICHT benutzt werden, falls die entsprechende Spalte Designer-verwaltet ist.
		/// </summary>
		public PELMETRACurrencyCell CellTemplateAsPELMETRACurrencyCell {
			// The as cast gives null instead of throwing when the template has another type.
			get { return this.CellTemplate as PELMETRACurrencyCell; }
		}
	}
}
