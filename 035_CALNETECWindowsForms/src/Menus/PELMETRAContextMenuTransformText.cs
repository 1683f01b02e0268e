/*
 * Submenu of eight text transformations that swap one separator for another among tab, semicolon,
 * comma and CRLF. On each click the text is re-read from the attached box when one is set;
 * otherwise the last WorkText is used. The chosen Replace runs over the whole string, the result
 * is written back to the box if present, and WorkTextChanged is raised. WorkText can also be set
 * from outside to transform text with no box at all.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Menus
{
	/// <summary>
	/// Kontextmenü für Texttransformationen
	/// </summary>
	public class PELMETRAContextMenuTransformText : PELMETRAContextMenuStrip
	{
		//names
		public const string NAME_CRLF2COMMA="CRLF2COMMA";
		public const string NAME_COMMA2CRLF="COMMA2CRLF";
		public const string NAME_CRLF2SEMI="CRLF2SEMI";
		public const string NAME_SEMI2CRLF="SEMI2CRLF";
		public const string NAME_CRLF2TAB="CRLF2TAB";
		public const string NAME_TAB2CRLF="TAB2CRLF";
		public const string NAME_SEMI2TAB="SEMI2TAB";
		public const string NAME_TAB2SEMI="TAB2SEMI";
		
		/// <summary>
		/// Key object for the base Events handler list, so the event needs no delegate field of its
		/// own.
		/// </summary>
		private object _eventKeyWorkTextChanged=new object();
		public event EventHandler WorkTextChanged
		{
			add{Events.AddHandler(_eventKeyWorkTextChanged,value);}
			remove{Events.RemoveHandler(_eventKeyWorkTextChanged,value);}
		}
		/// <summary>
		/// True when at least one handler is registered.
		/// </summary>
		protected bool IsHookedWorkTextChanged()
		{return(Events[_eventKeyWorkTextChanged]!=null);}
		private void	RaiseWorkTextChanged(object ySender,EventArgs yArgs)
		{
			// The type test also covers the no-handler case, where the lookup yields null and
			// nothing is invoked.
			if(Events[_eventKeyWorkTextChanged] is EventHandler)
				((EventHandler)(Events[_eventKeyWorkTextChanged]))(ySender,yArgs);}

		#region properties

		private PELMETRATextBox _textbox;
		public PELMETRATextBox WorkTextBox
		{
			get{return _textbox;}
		}

		/// <summary>
		/// Only stores the box; its context menu is not changed here.
		/// </summary>
		public void SetWorkTextBox(PELMETRATextBox yTextBox)
		{
			_textbox=yTextBox;
		}

		private string _originalText="";
		private string _workText="";
		public string WorkText
		{
			get{return _workText;}
			set{_workText=value;}
		}
		#endregion

		/// <summary>
		/// Standartkonstruktor
		/// </summary>
		/// <param name="components">enthaltender container</param>
		/// <param name="yTextBoxBase">das enthaltende Textfeld</param>
		public PELMETRAContextMenuTransformText(System.ComponentModel.IContainer components,PELMETRATextBox yTextBoxBase=null):base(components,"TRANSFORM","Transformieren")
		{
			// Items are created only when CALNETECRunMode.Active is set. The box is stored without
			// attaching this menu to it.
			if(CALNETECRunMode.Active)
			{
				//attach
				_textbox=yTextBoxBase;
				//transform
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_TAB2SEMI,"^t → ;",Shortcut.None,"",PELMETRASeparator.No,"Tabulator → Strichpunkt");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_SEMI2TAB,"; → ^t",Shortcut.None,"",PELMETRASeparator.No,"Strichpunkt → Tabulator");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_CRLF2COMMA,"^p → ,",Shortcut.None,"",PELMETRASeparator.Yes,"Enter(Absatzende) → Beistrich");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_COMMA2CRLF,", → ^p",Shortcut.None,"",PELMETRASeparator.No,"Beistrich → Enter(Absatzende)");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_CRLF2SEMI,"^p → ;",Shortcut.None,"",PELMETRASeparator.No,"Enter(Absatzende) → Strichpunkt");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_SEMI2CRLF,"; → ^p",Shortcut.None,"",PELMETRASeparator.No,"Strichpunkt → Enter(Absatzende)");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_CRLF2TAB,"^p → ^t",Shortcut.None,"",PELMETRASeparator.No,"Enter(Absatzende) → Tabulator");
				this.PELMETRAAddItem(PELMETRAContextMenuTransformText.NAME_TAB2CRLF,"^t → ^p",Shortcut.None,"",PELMETRASeparator.No,"Tabulator → Enter(Absatzende)");
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The box reference is cleared before base disposal.
			_textbox=null;
			base.Dispose(disposing);
		}

		#region overrides
		public override void OnPELMETRABeforePopup(System.ComponentModel.CancelEventArgs e)
		{
			base.OnPELMETRABeforePopup (e);
		}

		public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
		{
			base.OnPELMETRAMenuItemClicked(e);
			if(_textbox!=null)
			{
				// The box's current text replaces any WorkText set earlier.
				_workText=_textbox.Text;
			}
			// This flag stays false for names not matched below, so an unknown item neither writes
			// text back nor raises the event.
			bool rv=false;
			switch(e.ClickedItem.Name)
			{
				case PELMETRAContextMenuTransformText.NAME_CRLF2COMMA:
					// Each case replaces every occurrence. Example: "a\r\nb\r\nc" becomes "a,b,c".
					// Only CRLF pairs match, so a lone "\n" stays. Commas that were already in the
					// text also become line breaks under COMMA2CRLF, so the reverse step can yield
					// more lines than the input had.
					_workText=_workText.Replace("\r\n",",");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_CRLF2SEMI:
					_workText=_workText.Replace("\r\n",";");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_CRLF2TAB:
					_workText=_workText.Replace("\r\n","\t");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_COMMA2CRLF:
					_workText=_workText.Replace(",","\r\n");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_SEMI2CRLF:
					_workText=_workText.Replace(";","\r\n");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_TAB2CRLF:
					_workText=_workText.Replace("\t","\r\n");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_SEMI2TAB:
					_workText=_workText.Replace(";","\t");
					rv=true;
					break;
				case PELMETRAContextMenuTransformText.NAME_TAB2SEMI:
					_workText=_workText.Replace("\t",";");
					rv=true;
					break;
			}
			if(rv)
			{
				if(_textbox!=null)
				{
					_textbox.SetTextProgrammatically(_workText);
				}
				// Raised even with no box attached, so listeners can read the new WorkText.
				this.RaiseWorkTextChanged(this,EventArgs.Empty);
			}
		}
		#endregion
	}
}
