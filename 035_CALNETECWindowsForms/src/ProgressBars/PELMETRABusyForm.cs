/*
 * Wraps a busy display held in `BusyForm`: show, hide, message and progress calls are forwarded to
 * it. The `SetProgress` overloads feed each other. A count/max pair becomes a fraction, and the
 * fraction becomes a whole percent before it reaches `BusyForm.SetProgress`. A message travels
 * with it when one is given. The close-clicked event is kept in an `EventHandlerList` under a
 * private key object rather than in a delegate field.
 */
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.ProgressBars
{
	public class PELMETRABusyForm : IDisposable
	{
		#region Private Properties

		/// <summary>
		/// All events of the instance live in this list, each found by its own key object.
		/// </summary>
		private EventHandlerList Events
		{
			get
			{
				return _events;
			}
		}

		/// <summary>
		/// Adding and removing combine or drop delegates under `_eventKeyBusyFormCloseClicked`, so
		/// several handlers can be attached at once.
		/// </summary>
		[Category("PELMETRAFormBusyForm")]
		public event EventHandler BusyFormCloseClicked
		{
			add
			{
				Events.AddHandler(_eventKeyBusyFormCloseClicked, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyBusyFormCloseClicked, value);
			}
		}

		#endregion Public Events

		#region Private Methods

		/// <summary>
		/// The list returns null for a key once its last handler is removed, so this is true only
		/// while at least one handler is attached.
		/// </summary>
		protected bool IsHookedBusyFormCloseClicked()
		{
			return Events[_eventKeyBusyFormCloseClicked] != null;
		}

		/// <summary>
		/// The combined delegate is read into a local before invoking, so nothing happens when no
		/// handler is attached.
		/// </summary>
		private void RaiseBusyFormCloseClicked(object ySender, EventArgs yArgs)
		{
			EventHandler eh = Events[_eventKeyBusyFormCloseClicked] as EventHandler;
			eh?.Invoke(ySender, yArgs);
		}
		#endregion Protected Methods

		#region Public Methods

		public void Dispose()
		{
		}

		public void SetCaption(string yCaption)
		{
		}

		public void SetMessage(string yMessage)
		{
			BusyForm.StatusText = yMessage;
		}

		public void SetCaptionMessage(string yCaption, string yMessage)
		{
			BusyForm.StatusText = yMessage;
		}

		public void Hide()
		{
			BusyForm.HideForm();
		}

		public void Close()
		{
			BusyForm.HideForm();
		}

		public void ShowForm(string yMessage)
		{
			this.ShowProgress("", yMessage);
		}

		public void ShowMarquee(string yCaption, string yMessage, int yDurationMS = 0)
		{
			BusyForm.ShowForm(yMessage);
		}

		public void ShowProgress(string yCaption, string yMessage)
		{
			BusyForm.ShowForm(yMessage);
		}

		public void SetProgress(int yPercent)
		{
			BusyForm.SetProgress(yPercent);
		}

		public void SetProgress(string yMessage, int yPercent)
		{
			BusyForm.StatusText = yMessage;
			BusyForm.SetProgress(yPercent);
		}

		/// <summary>
		/// Does not guard yMax of zero: 5/0 gives infinity, which the double overload clamps to
		/// 100; 0/0 gives NaN, which is reported as zero.
		/// </summary>
		public void SetProgress(int yCount, int yMax)
		{
			double pb = ((double)yCount / yMax);
			// `Math.Min` and `Math.Max` pass NaN through, and `Convert.ToInt32` throws
			// `OverflowException` on NaN, so NaN must be replaced before calling the double
			// overload.
			if (double.IsNaN(pb)) pb = 0;
			SetProgress(pb);
		}

		public void SetProgress(double yPercent)
		{
			// The fraction is clamped to 0..1 and scaled. `Convert.ToInt32` rounds halves to even:
			// 1/8 gives 12.5 and becomes 12, while 3/8 gives 37.5 and becomes 38. A negative
			// fraction, as from a negative `yMax`, shows 0.
			Int32 p = Convert.ToInt32(Math.Max(0, Math.Min(1, yPercent)) * 100);
			SetProgress(p);
		}

		public void SetProgress(string yMessage, int yCount, int yMax)
		{
			// Same fraction and NaN handling as the count/max overload, with the message passed
			// along to the message-taking percent overload.
			double pb = ((double)yCount / yMax);
			if (double.IsNaN(pb)) pb = 0;
			SetProgress(yMessage, pb);
		}

		public void SetProgress(string yMessage, double yPercent)
		{
			Int32 p = Convert.ToInt32(Math.Max(0, Math.Min(1, yPercent)) * 100);
			SetProgress(yMessage, p);
		}
		#endregion Public Methods

		#region Private Fields

		/// <summary>
		/// Each instance has its own key object; the list compares keys by reference.
		/// </summary>
		private EventHandlerList _events = new EventHandlerList();
		private object _eventKeyBusyFormCloseClicked = new object();

		#endregion Private Variablen
	}
}
