/*
 * Column of list view drop-down cells that holds the data source and the empty-entry settings
 * itself and hands them to a new cell template each time the template is read. Clone copies the
 * three fields directly. The designer neither shows nor serializes any of them, so they have to be
 * set in code.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DataGridViews {
	public class PELMETRAListViewDropDownColumn : DataGridViewColumn {
		//--  members ---------------------------------------------------------------------------------
		private string _nothingSelectedText = "";
		/// <summary>
		/// Data source handed to every template cell that is read. It is passed on without a null
		/// check.
		/// </summary>
		private AnnotatedList _dataSource;
		private bool _nothingSelectedItemVisible;

		//--  properties ---------------------------------------------------------------------------------

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AnnotatedList DataSource {
			get {
				return _dataSource;
			}
			set {
				_dataSource = value;
			}
		}

		/// <summary>
		/// Identifiziert ob dass LeerElement sichtbar ist.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool NothingSelectedItemVisible {
			get {
				return _nothingSelectedItemVisible;
			}
			set {
				_nothingSelectedItemVisible = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string NothingSelectedText {
			get {
				return _nothingSelectedText;
			}
			set {
				_nothingSelectedText = value;
			}
		}

		//--  constructors ---------------------------------------------------------------------------------
		public PELMETRAListViewDropDownColumn()
			: base(new PELMETRAListViewDropDownCell()) {
		}

		public override object Clone() {
			PELMETRAListViewDropDownColumn aClone = base.Clone() as PELMETRAListViewDropDownColumn;
			// The fields are copied directly, so the clone's next template read carries the same
			// data source and empty-entry settings.
			aClone._dataSource = _dataSource;
			aClone._nothingSelectedItemVisible = _nothingSelectedItemVisible;
			aClone._nothingSelectedText = _nothingSelectedText;
			return aClone;
		}

		//--  properties ---------------------------------------------------------------------------------

		public override DataGridViewCell CellTemplate {
			get {
				// A new cell is built on every read, so changes to the column's fields show up in
				// the next template read. A cell passed to the setter is kept by the base but
				// never returned here.
				PELMETRAListViewDropDownCell aCell = new PELMETRAListViewDropDownCell();
				aCell.DataSource = _dataSource;
				aCell.NothingSelectedItemVisible = _nothingSelectedItemVisible;
				aCell.NothingSelectedText = _nothingSelectedText;
				return aCell;
			}
			set {
				// Ensure that the cell used for the template is a PELMETRAListViewDropDownCell.
				if (value != null &&
					!value.GetType().IsAssignableFrom(typeof(PELMETRAListViewDropDownCell))) {
					throw new InvalidCastException("Must be a DGVListViewDropDownCell");
				}
				base.CellTemplate = value;
			}
		}

	}
}
