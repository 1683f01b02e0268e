/*
 * A Windows Forms control base that tracks whether its window handle currently exists and uses
 * that to decide how to run a delegate. The handle flag is updated in the handle-created and
 * handle-destroyed overrides. The invoke helpers marshal the delegate through Control.Invoke while
 * the handle exists and otherwise call it directly on the caller's thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Summary description for ControlBase.
	/// </summary>
	public class ControlBase : Control
	{
		/// <summary>
		/// Starts false and is true only between OnHandleCreated and OnHandleDestroyed.
		/// </summary>
		private bool _handleExists;

		#region Constructors
		public ControlBase() : base()
		{
		}

		public ControlBase(string yText) : base(yText)
		{
		}

		public ControlBase(Control yParent, string yText) : base(yParent, yText)
		{
		}

		public ControlBase(string yText,
			int yLeft,
			int yTop,
			int yWidth,
			int yHeight)
			: base(yText, yLeft, yTop, yWidth, yHeight)
		{
		}

		public ControlBase(Control yParent,
			string yText,
			int yLeft,
			int yTop,
			int yWidth,
			int yHeight)
			: base(yParent, yText, yLeft, yTop, yWidth, yHeight)
		{
		}
		#endregion

		#region Properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HandleExists
		{
			get
			{
				return _handleExists;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShouldInvoke
		{
			get
			{
				return HandleExists;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Exceptions from the Invoke branch propagate to the caller, but an exception thrown by
		/// the delegate in the direct branch is swallowed and null is returned.
		/// </summary>
		public object InvokeIfHandleExists(Delegate yDelegate, object[] yParameters)
		{
			if (ShouldInvoke)
			{
				return Invoke(yDelegate, yParameters);
			}
			else
			{
				try
				{
					return yDelegate.DynamicInvoke(yParameters);
				}
				catch
				{
					return null;
				}
			}
		}

		public object InvokeIfHandleExists(Delegate yDelegate)
		{
			// Parameterless delegates get an empty argument array, not null.
			return InvokeIfHandleExists(yDelegate, new object[] {});
		}
		#endregion

		#region Event Processing
		protected override void OnHandleCreated(EventArgs e)
		{
			// The flag is set before the base call, so HandleCreated subscribers already see
			// HandleExists as true.
			_handleExists = true;
			base.OnHandleCreated (e);
		}

		private void InitializeComponent()
		{
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The flag is cleared before the base call, so HandleDestroyed subscribers already see
			// HandleExists as false.
			_handleExists = false;
			base.OnHandleDestroyed (e);
		}
		#endregion
	}
}
