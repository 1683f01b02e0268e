/*
 * Hosts one editor control that matches the data type of the definition being edited in the parent
 * dialog, and swaps it when that type changes. A read creates or replaces the child editor and
 * then passes the read on to it. A write passes on to the child first and then refreshes the
 * definition from its default value. Validation writes before it checks, so the definition is
 * checked against the current edits.
 */
using System;
using CALNETEC.Windows.Forms.ListViews;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVDefinitionsControl : PELMETRADataControl
	{
		private E2KUDVDataType m_CurrentDataType;
		private E2KUDVDefinitionBaseControl m_CurrentControl;
		/// <summary>
		/// The definition is looked up from the parent form on every access, so this control must
		/// sit on a PELMETRADialogEditUDVDefinition form.
		/// </summary>
		private E2KUDVDefinitionBase m_Definition { get { return ((ParentForm as PELMETRADialogEditUDVDefinition).CurrentDefinition); } }

		protected override bool OnPELMETRAValidateData(CheckErrorListener yListener)
		{
			// Edits in the child editor are pushed into the definition first; without this,
			// validation would check stale values.
			this.PELMETRAWriteData();
			m_Definition.ValidateDefinition(yListener);
			return (base.OnPELMETRAValidateData(yListener));
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();

			// A changed data type means the existing editor no longer fits, so it is removed from
			// the controls and disposed before a new one is built.
			if ((m_CurrentDataType != m_Definition.DataType) && (m_CurrentControl != null))
			{
				this.Controls.Remove(m_CurrentControl);
				m_CurrentControl.Dispose();
				m_CurrentControl = null;
			}
			// On the first read this is null, so an editor is always created then, whatever the
			// initial value of m_CurrentDataType.
			if (m_CurrentControl == null)
			{
				switch (m_Definition.DataType)
				{
					case E2KUDVDataType.Group:
						m_CurrentControl = new E2KUDVGroupDefinitionControl();
						break;
					case E2KUDVDataType.Text:
						m_CurrentControl = new E2KUDVTextDefinitionControl();
						break;
					case E2KUDVDataType.MultiLineText:
						m_CurrentControl = new E2KUDVMultiLineTextDefinitionControl();
						break;
					case E2KUDVDataType.SingleSelection:
						m_CurrentControl = new E2KUDVSingleSelectionDefinitionControl();
						break;
					case E2KUDVDataType.MultiSelection:
						m_CurrentControl = new E2KUDVMultiSelectionDefinitionControl();
						break;
					case E2KUDVDataType.Integer:
						m_CurrentControl = new E2KUDVIntegerDefinitionControl();
						break;
					case E2KUDVDataType.Date:
						m_CurrentControl = new E2KUDVDateDefinitionControl();
						break;
					case E2KUDVDataType.Currency:
						m_CurrentControl = new E2KUDVCurrencyDefinitionControl();
						break;
					case E2KUDVDataType.Double:
						m_CurrentControl = new E2KUDVDoubleDefinitionControl();
						break;
					case E2KUDVDataType.Boolean:
						m_CurrentControl = new E2KUDVBooleanDefinitionControl();
						break;
					case E2KUDVDataType.ThreeState:
						m_CurrentControl = new E2KUDVThreeStateDefinitionControl();
						break;
					case E2KUDVDataType.Message:
						m_CurrentControl = new E2KUDVMessageDefinitionControl();
						break;
				}
				// Remembering the type lets later reads reuse the editor until the definition's
				// type changes.
				m_CurrentDataType = m_Definition.DataType;
				m_CurrentControl.Dock = DockStyle.Top;
				// The host takes the height of the new editor, which is docked to the top.
				this.Height = m_CurrentControl.Height;
				this.Controls.Add(m_CurrentControl);
				m_CurrentControl.CaptionWidth = 114;
				// The editor is registered with the event notifier so that its events reach this
				// control.
				this.cmEventNotifier.SetEventNotification(m_CurrentControl, true);
			}
			m_CurrentControl.PELMETRAReadData();
		}

		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();

			if (m_CurrentControl != null)
			{
				m_CurrentControl.PELMETRAWriteData();
			}
			// Runs after the child has written its fields, so the refresh uses the newly written
			// default value.
			m_Definition.RefreshFromDefaultValue();
		}

		public E2KUDVDefinitionsControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// E2KUDVDefinitionsControl
			//
			this.Name = "E2KUDVDefinitionsControl";
			this.Padding = new Padding(0, 0, 12, 0);
			this.Size = new Size(514, 117);
			this.ResumeLayout(false);

		}
	}
}
