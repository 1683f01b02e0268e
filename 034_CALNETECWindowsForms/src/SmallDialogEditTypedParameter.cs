/*
 * Edits or creates one typed parameter in a TypedParameterCollection, inside a small dialog panel.
 * SetParentControl and SetParameterList supply the owning control and the collection, and
 * SetParameter fills the fields from an existing or new parameter. Choosing a name raises
 * ParameterValuesDynamicDataSource with the fixed list preset. A non-null result switches the
 * panel into value-list mode, where the type is locked to String and the chosen entry's tag is
 * copied into txtString. SaveData writes the visible editor's value back into the collection by
 * type index. ShowDialogPanel and HideDialogPanel disable and re-enable the parent's list view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Zusammenfassung für SmallDialogEditTypedParameter.
	/// </summary>
	public class SmallDialogEditTypedParameter : SmallDialogEditPanel
	{
		/// <summary>
		/// Occurs when the value list for the selected parameter name is requested.
		/// </summary>
		public event ParameterValueDataSourceEventHandler ParameterValuesDynamicDataSource
		{
			// Handlers live in the component's Events list under a per-instance key, not in a
			// delegate field.
			add{Events.AddHandler(_eventKeyParameterValuesDynamicDataSource, value);}
			remove{Events.RemoveHandler(_eventKeyParameterValuesDynamicDataSource, value);}
		}

		private object _eventKeyParameterValuesDynamicDataSource = new object();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public AnnotatedList ParameterNamesDataSource
		{
			get{return this.lddParameterNames.DataSource;}
			set{this.lddParameterNames.DataSource = value;}
		}

		/// <summary>
		/// Default value list passed into the event args before handlers run; null means no fixed
		/// list.
		/// </summary>
		private AnnotatedList _parameterValuesFixedDataSource;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public AnnotatedList ParameterValuesFixedDataSource
		{
			get{return _parameterValuesFixedDataSource;}
			set{_parameterValuesFixedDataSource = value;}
		}

		/// <summary>
		/// List currently bound to lstddParameterValues. The two value-list handlers copy tags only
		/// while this is non-null.
		/// </summary>
		private AnnotatedList _parameterValuesCurrentDataSource;

		private Panel panel1;
		private ListViewDropDown lddParameterNames;
		private System.Windows.Forms.ComboBox cboTyp;
		private System.Windows.Forms.Label lblWert;
		private System.Windows.Forms.Label lblDatentyp;
		private System.Windows.Forms.Label lblName;
		private TypedParameterControlBase _parentControl;
		private bool _newMode;
		/// <summary>
		/// Null in new mode until the first SaveData stores the created parameter here, so later
		/// saves reuse that name.
		/// </summary>
		private TypedParameter _oriPar;
		private CALNETEC.Windows.Forms.Tools.CurrencyTextBox ctbDecimal;
		private System.Windows.Forms.CheckBox chkBool;
		private DateDropDown dddDatum;
		private System.Windows.Forms.TextBox txtString;
		private ListViewDropDown lstddParameterValues;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Starts as an empty collection until SetParameterList replaces it.
		/// </summary>
		private TypedParameterCollection _parameters=new TypedParameterCollection();


		public SmallDialogEditTypedParameter()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Item order fixes the indices used everywhere else: 0 Boolean, 1 DateTime, 2 Decimal,
			// 3 Guid, 4 Int32, 5 Int64, 6 String.
			cboTyp.Items.Add("System.Boolean");
			cboTyp.Items.Add("System.DateTime");
			cboTyp.Items.Add("System.Decimal");
			cboTyp.Items.Add("System.Guid");
			cboTyp.Items.Add("System.Int32");
			cboTyp.Items.Add("System.Int64");
			cboTyp.Items.Add("System.String");

			// Index 6 is String, and the change event makes txtString the visible editor.
			cboTyp.SelectedIndex=6;
		}

		/// <summary>
		/// Bereinigen aller verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.lddParameterNames = new CALNETEC.Windows.Forms.ListViewDropDown();
			this.cboTyp = new System.Windows.Forms.ComboBox();
			this.lblWert = new System.Windows.Forms.Label();
			this.lblDatentyp = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.ctbDecimal = new CALNETEC.Windows.Forms.Tools.CurrencyTextBox();
			this.chkBool = new System.Windows.Forms.CheckBox();
			this.dddDatum = new CALNETEC.Windows.Forms.DateDropDown();
			this.txtString = new System.Windows.Forms.TextBox();
			this.lstddParameterValues = new CALNETEC.Windows.Forms.ListViewDropDown();
			this.panelControls.SuspendLayout();
			this.panelClient.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.panelBase.SuspendLayout();
			this.panelTitel.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lddParameterNames)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctbDecimal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dddDatum)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lstddParameterValues)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControls
			// 
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(380, 24);
			// 
			// lblValidationMessage
			// 
			this.lblValidationMessage.Name = "lblValidationMessage";
			this.lblValidationMessage.Size = new System.Drawing.Size(198, 23);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(200, 0);
			this.btnSave.Name = "btnSave";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(280, 0);
			this.btnCancel.Name = "btnCancel";
			// 
			// panelClient
			// 
			this.panelClient.Controls.Add(this.panel1);
			this.panelClient.Name = "panelClient";
			this.panelClient.Size = new System.Drawing.Size(380, 80);
			// 
			// panelBottom
			// 
			this.panelBottom.Location = new System.Drawing.Point(0, 80);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(380, 24);
			// 
			// panelBase
			// 
			
			this.panelBase.Name = "panelBase";
			this.panelBase.Size = new System.Drawing.Size(384, 108);
			// 
			// picResizeGrip
			// 
			this.picResizeGrip.Location = new System.Drawing.Point(360, 87);
			this.picResizeGrip.Name = "picResizeGrip";
			// 
			// panelTitel
			// 
			
			this.panelTitel.Name = "panelTitel";
			this.panelTitel.Size = new System.Drawing.Size(384, 20);
			// 
			// labelCloseBox
			// 
			this.labelCloseBox.Location = new System.Drawing.Point(360, 0);
			this.labelCloseBox.Name = "labelCloseBox";
			// 
			// lblTitel
			// 
			this.lblTitel.Name = "lblTitel";
			this.lblTitel.Size = new System.Drawing.Size(360, 20);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.lddParameterNames);
			this.panel1.Controls.Add(this.cboTyp);
			this.panel1.Controls.Add(this.lblWert);
			this.panel1.Controls.Add(this.lblDatentyp);
			this.panel1.Controls.Add(this.lblName);
			this.panel1.Controls.Add(this.ctbDecimal);
			this.panel1.Controls.Add(this.chkBool);
			this.panel1.Controls.Add(this.dddDatum);
			this.panel1.Controls.Add(this.txtString);
			this.panel1.Controls.Add(this.lstddParameterValues);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(384, 80);
			this.panel1.TabIndex = 0;
			// 
			// lddParameterNames
			// 
			this.lddParameterNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lddParameterNames.DropDownWidth = 50;
			this.lddParameterNames.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Flat;
			this.lddParameterNames.Location = new System.Drawing.Point(72, 4);
			this.lddParameterNames.Name = "lddParameterNames";
			this.lddParameterNames.Size = new System.Drawing.Size(160, 22);
			this.lddParameterNames.TabIndex = 17;
			this.lddParameterNames.SelectionChangeCommitted += new System.EventHandler(this.lstddParameterNames_SelectionChangeCommitted);
			// 
			// cboTyp
			// 
			this.cboTyp.DisplayMember = "cboTyp";
			this.cboTyp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTyp.Location = new System.Drawing.Point(72, 28);
			this.cboTyp.Name = "cboTyp";
			this.cboTyp.Size = new System.Drawing.Size(160, 21);
			this.cboTyp.TabIndex = 19;
			this.cboTyp.SelectedIndexChanged += new System.EventHandler(this.cboTyp_SelectedIndexChanged);
			// 
			// lblWert
			// 
			this.lblWert.BackColor = System.Drawing.Color.Transparent;
			this.lblWert.Location = new System.Drawing.Point(8, 52);
			this.lblWert.Name = "lblWert";
			this.lblWert.Size = new System.Drawing.Size(64, 20);
			this.lblWert.TabIndex = 20;
			this.lblWert.Text = "Wert:";
			this.lblWert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDatentyp
			// 
			this.lblDatentyp.BackColor = System.Drawing.Color.Transparent;
			this.lblDatentyp.Location = new System.Drawing.Point(8, 28);
			this.lblDatentyp.Name = "lblDatentyp";
			this.lblDatentyp.Size = new System.Drawing.Size(64, 20);
			this.lblDatentyp.TabIndex = 18;
			this.lblDatentyp.Text = "Datentyp:";
			this.lblDatentyp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblName
			// 
			this.lblName.BackColor = System.Drawing.Color.Transparent;
			this.lblName.Location = new System.Drawing.Point(8, 4);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(64, 20);
			this.lblName.TabIndex = 15;
			this.lblName.Text = "Name:";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ctbDecimal
			// 
			this.ctbDecimal.CurrencySymbol = "";
			this.ctbDecimal.DecimalValue = new decimal(new int[] {
                                                                     0,
                                                                     0,
                                                                     0,
                                                                     0});
			this.ctbDecimal.Location = new System.Drawing.Point(72, 52);
			this.ctbDecimal.Name = "ctbDecimal";
			this.ctbDecimal.NullString = "0";
			this.ctbDecimal.Size = new System.Drawing.Size(120, 21);
			this.ctbDecimal.TabIndex = 23;
			this.ctbDecimal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ctbDecimal.Visible = false;
			// 
			// chkBool
			// 
			this.chkBool.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBool.Location = new System.Drawing.Point(72, 52);
			this.chkBool.Name = "chkBool";
			this.chkBool.Size = new System.Drawing.Size(120, 24);
			this.chkBool.TabIndex = 24;
			this.chkBool.Text = "Aktiv";
			this.chkBool.Visible = false;
			// 
			// dddDatum
			// 
			this.dddDatum.DateValue = new System.DateTime(((long)(0)));
			this.dddDatum.DropDownWidth = 202;
			this.dddDatum.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Flat;
			this.dddDatum.Location = new System.Drawing.Point(72, 52);
			this.dddDatum.Name = "dddDatum";
			this.dddDatum.Size = new System.Drawing.Size(120, 22);
			this.dddDatum.SqlDateValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
			this.dddDatum.TabIndex = 22;
			this.dddDatum.Visible = false;
			// 
			// txtString
			// 
			this.txtString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtString.Location = new System.Drawing.Point(72, 52);
			this.txtString.Name = "txtString";
			this.txtString.Size = new System.Drawing.Size(304, 21);
			this.txtString.TabIndex = 21;
			this.txtString.Text = "";
			// 
			// lstddParameterValues
			// 
			this.lstddParameterValues.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstddParameterValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstddParameterValues.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Flat;
			this.lstddParameterValues.Location = new System.Drawing.Point(72, 52);
			this.lstddParameterValues.Name = "lstddParameterValues";
			this.lstddParameterValues.Size = new System.Drawing.Size(304, 22);
			this.lstddParameterValues.TabIndex = 25;
			this.lstddParameterValues.Visible = false;
			this.lstddParameterValues.SelectionChangeCommitted += new System.EventHandler(this.lstddParameterValues_SelectionChangeCommitted);
			this.lstddParameterValues.Validating += new System.ComponentModel.CancelEventHandler(this.lstddParameterValues_Validating);
			// 
			// SmallDialogEditTypedParameter
			// 
			this.Name = "SmallDialogEditTypedParameter";
			this.Size = new System.Drawing.Size(384, 128);
			this.panelControls.ResumeLayout(false);
			this.panelClient.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panelBase.ResumeLayout(false);
			this.panelTitel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lddParameterNames)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctbDecimal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dddDatum)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lstddParameterValues)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public void SetParentControl(TypedParameterControlBase yParent)
		{
			this._parentControl=yParent;
		}

		public void SetParameterList(TypedParameterCollection yParameters)
		{
			_parameters=yParameters;
		}


		public override bool HideDialogPanel()
		{
			if (_parentControl!=null)
			{
				// Undoes the disabling done in ShowDialogPanel.
				if (_parentControl.ListViewEnabled==false) {_parentControl.ListViewEnabled=true;}
			}
			return base.HideDialogPanel ();
		}


		public override void ShowDialogPanel()
		{
			if (_parentControl!=null)
			{
				// Keeps the parent list from being used while this panel edits one of its
				// parameters.
				_parentControl.ListViewEnabled=false;
			}
			base.ShowDialogPanel ();
		}




		public void SetParameter(TypedParameter yParam,bool yNewMode)
		{
			// Resets every editor and the type to String, so types not matched below keep those
			// defaults.
			ClearInputFields();

			if (yNewMode) 
			{
				_newMode=true;
				_oriPar=null;
			}
			else 
			{
				_newMode=false;
				_oriPar=yParam;
			}

			// The name is editable only for new parameters; editing keeps the existing name.
			lddParameterNames.Enabled=_newMode;

			lddParameterNames.Text=yParam.dfName;

			// Values are read from _parameters by name with a typed fallback, not from yParam
			// itself.
			switch (yParam.dfType)
			{
				case "System.Boolean":
					cboTyp.SelectedIndex=0;
					chkBool.Checked=_parameters.GetParameter (yParam.dfName,false);
					break;

				case "System.DateTime":
					cboTyp.SelectedIndex=1;
					dddDatum.DateValue=_parameters.GetParameter (yParam.dfName,DateTime.MinValue);
					break;

				case "System.Decimal":
					cboTyp.SelectedIndex=2;
					ctbDecimal.DecimalValue=_parameters.GetParameter (yParam.dfName,decimal.Zero);
					break;

				case "System.Guid":
					cboTyp.SelectedIndex=3;
					// Guid, Int32 and Int64 are edited as text in txtString and parsed again in
					// SaveData.
					txtString.Text=Convert.ToString(_parameters.GetParameter (yParam.dfName,Guid.Empty));
					break;

				case "System.Int32":
					cboTyp.SelectedIndex=4;
					txtString.Text=Convert.ToString(_parameters.GetParameter (yParam.dfName,0));
					break;

				case "System.Int64":
					cboTyp.SelectedIndex=5;
					txtString.Text=Convert.ToString(_parameters.GetParameter (yParam.dfName,0L));
					break;

				case "System.String":
					cboTyp.SelectedIndex=6;
					txtString.Text=_parameters.GetParameter(yParam.dfName,string.Empty);
					break;
			}

			// If a value list is still bound from an earlier selection, its display name for
			// dfValue is shown.
			if (lstddParameterValues.DataSource != null) 
			{
				lstddParameterValues.Text = lstddParameterValues.DataSource.GetName(yParam.dfValue);
			}
		}

		public override void SaveData()
		{
			base.SaveData ();

			string parName=lddParameterNames.Text.Trim();

			// In edit mode the original name overrides whatever the name field shows.
			if (_oriPar!=null) {parName=_oriPar.dfName;}

			if (parName!="")
			{
				// A name ending in "[]" becomes a numbered name. For example, "Filter[]" tries
				// "Filter1" through "Filter100" and takes the first one absent from the
				// collection. If all 100 exist, the name stays "Filter".
				if (parName.EndsWith("[]"))
				{
					parName=parName.Substring(0,parName.Length-2);

					for (int i=1;i<=100;i++)
					{
						string tParName=string.Format("{0}{1}",parName,i);
						if (_parameters[tParName]==null)
						{
							parName=tParName;
							break;
						}
					}

				}

				// A failure such as new Guid on malformed text lands in the catch, which passes
				// null for the name.
				try 
				{
					switch (cboTyp.SelectedIndex)
					{
						case 0:
							_parameters.SetParameter(parName,chkBool.Checked);
							break;
						case 1:
							_parameters.SetParameter(parName,dddDatum.DateValue);
							break;
						case 2:
							_parameters.SetParameter(parName,ctbDecimal.DecimalValue);
							break;
						case 3:
							Guid tGuid=new Guid(txtString.Text);
							_parameters.SetParameter(parName,tGuid);
							break;
						case 4:
							// Text is trimmed and converted with 0 as the fallback argument.
							int tInt=DataHelpers.ConvertToInt(txtString.Text.Trim(),0);
							_parameters.SetParameter(parName,tInt);
							break;
						case 5:
							long tLong=DataHelpers.ConvertToLong(txtString.Text.Trim(),0);
							_parameters.SetParameter(parName,tLong);
							break;
						case 6:
							_parameters.SetParameter(parName,txtString.Text.Trim());
							break;
					}
				}
				catch 
				{
					_parameters.SetParameter(parName,null);
				}

				// Captures the stored parameter after a first save in new mode. A numbered "[]"
				// name is then reused instead of allocating another.
				if (_oriPar==null) {_oriPar=_parameters[parName];}
			}
		}

		/// <summary>
		/// Rebinds lstddParameterValues to _parameterValuesCurrentDataSource, assigning null first.
		/// </summary>
		private void SetAnnotatedListForlstddParameterValues ()
		{
			lstddParameterValues.DataSource=null;
			lstddParameterValues.DataSource=_parameterValuesCurrentDataSource;
			lstddParameterValues.Refresh ();
		}

		/// <summary>
		/// With true, the type is forced to String, the value list is shown, txtString is hidden
		/// and the type combo is locked. Setting index 6 first makes ChangeVisibility show
		/// txtString, which the next lines then hide again. With false, txtString is visible only
		/// for text-based types 3–6.
		/// </summary>
		private void XAbleSpecialParameterProperties(bool ySpecialSet)
		{
			if (ySpecialSet) {cboTyp.SelectedIndex=6;}
			lstddParameterValues.Visible=ySpecialSet;
			txtString.Visible=!ySpecialSet && cboTyp.SelectedIndex>=3;
			cboTyp.Enabled = !ySpecialSet;
		}

		/// <summary>
		/// Shows exactly one editor for the current type index; indices 3–6 share txtString.
		/// lstddParameterValues is left untouched.
		/// </summary>
		private void ChangeVisibility(int yIndex)
		{
			switch (cboTyp.SelectedIndex)
			{
				case 0:
					chkBool.Visible=true;
					dddDatum.Visible=false;
					ctbDecimal.Visible=false;
					txtString.Visible=false;
					break;
				case 1:
					chkBool.Visible=false;
					dddDatum.Visible=true;
					ctbDecimal.Visible=false;
					txtString.Visible=false;
					break;
				case 2:
					chkBool.Visible=false;
					dddDatum.Visible=false;
					ctbDecimal.Visible=true;
					txtString.Visible=false;
					break;
				case 3:
				case 4:
				case 5:
				case 6:
					chkBool.Visible=false;
					dddDatum.Visible=false;
					ctbDecimal.Visible=false;
					txtString.Visible=true;
					break;
			}
		}
		
		/// <summary>
		/// Leaves the value-list binding and _parameterValuesCurrentDataSource as they are.
		/// </summary>
		private void ClearInputFields()
		{
			lddParameterNames.Text="";
			cboTyp.SelectedIndex=6;
			chkBool.Checked=false;
			ctbDecimal.DecimalValue=0;
			dddDatum.DateValue=DateTime.MinValue;
			txtString.Text=string.Empty;
		}

		private void cboTyp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ChangeVisibility (cboTyp.SelectedIndex);
		}

		protected virtual void OnParameterValuesDynamicDataSource(ParameterValueDataSourceEventArgs yArgs)
		{
			// The combined delegate is null when no handler has been added.
			ParameterValueDataSourceEventHandler parameterValuesDynamicDataSourceEvent = (ParameterValueDataSourceEventHandler) Events[_eventKeyParameterValuesDynamicDataSource];

			if (parameterValuesDynamicDataSourceEvent != null)
			{
				parameterValuesDynamicDataSourceEvent(this, yArgs);
			}
		}


		/// <summary>
		/// The base check runs first. The empty-name message is added only when the base passed,
		/// and validity is then recomputed from whether any message is set.
		/// </summary>
		public override bool OnValidateData(out string yMessage)
		{
			bool isValid =  base.OnValidateData (out yMessage);

			if (isValid)
			{
				if(lddParameterNames.Text == "")
				{
					yMessage = "Bitte Parameternamen auswählen!";
				}


				isValid = yMessage == "";
			}

			return isValid;
		}


		private void lstddParameterNames_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// The fixed list is placed in the args before raising, so with no handlers the fixed
			// list alone decides the mode.
			var tArgs = new ParameterValueDataSourceEventArgs(this.lddParameterNames.Text.Trim());
			tArgs.ParameterValueDataSource = this.ParameterValuesFixedDataSource;
            
			this.OnParameterValuesDynamicDataSource(tArgs);

			if (tArgs.ParameterValueDataSource != null)
			{
				this.XAbleSpecialParameterProperties(true);
				this._parameterValuesCurrentDataSource = tArgs.ParameterValueDataSource;
				this.SetAnnotatedListForlstddParameterValues();
			}
			else
			{
				this._parameterValuesCurrentDataSource = null;
				this.XAbleSpecialParameterProperties(false);
			}
			
			// Re-runs validation now that a name is chosen, which can clear the empty-name
			// message.
			ValidateData();
		}

		private void lstddParameterValues_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The tag behind the selected display name goes into txtString, so SaveData's String
			// case stores the tag rather than the shown text.
			if (_parameterValuesCurrentDataSource != null)
				this.txtString.Text = (string)_parameterValuesCurrentDataSource.GetTag(lstddParameterValues.Text);
		}

		private void lstddParameterValues_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Same tag copy as on validation, done immediately when a selection is committed.
			if (_parameterValuesCurrentDataSource != null)
				this.txtString.Text = (string)_parameterValuesCurrentDataSource.GetTag(lstddParameterValues.Text);
		}

	}
}
