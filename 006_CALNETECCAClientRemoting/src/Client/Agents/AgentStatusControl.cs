/*
 * Defines an empty WinForms user control with a transparent background, a sunken 3D border and a
 * 343 by 92 default size, which only stores a ClientAgentBase reference for whoever hosts it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.CAClient.Remoting.Client.Agents
{
	public class AgentStatusControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ClientAgentBase _parentAgent;
		
		#region Constructor
		public AgentStatusControl()
		{
			InitializeComponent();
		}
		#endregion


		#region Clean up any resources being used.
		/// <summary>
		/// Frees the designer container only on explicit disposal, not from a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Component Designer generated code
		/// <summary> 
		/// Benötigte Methode für die Designerunterstützung -
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AgentStatusControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "AgentStatusControl";
			this.Size = new System.Drawing.Size(343, 92);
			this.ResumeLayout(false);

		}
		#endregion


		#region Public Properties

		/// <summary>
		/// Plain stored reference, null until assigned; nothing in this control reads it.
		/// </summary>
		public ClientAgentBase ParentAgent{get{return _parentAgent;}set{_parentAgent = value;}}
		#endregion
	}
}
