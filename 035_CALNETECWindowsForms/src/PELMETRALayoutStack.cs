using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Stellt eine Steuerung für Updateoperationen auf einem Control bereit.
	/// Soll die Steuerungsmechanismen für mehr als Update verwendet werden muss ein separates Objekt beim Aufrufer dafür instanziiert werden.
	///	Es werden Push/Pop Operationen bereitgestellt.
	/// Bei einem Push wird der interne Zähler erhöht und wenn der Wert bei 0 ist wird die zuordnenbare Operation durchgeführt.
	/// Bei einem Pop wird der interne Zähler erniedrigt und wenn der Wert wieder ( wieder aus Sicht der Performance ) bei 0 ist wird wieder operiert,
	///	ansonsten nicht. Das Control muss natürlich für die jeweiligen Operationen zugeordnet sein.
	/// </summary>
	[Serializable]
		public class PELMETRALayoutStack
	{
		#region private members
		/// <summary>
		/// Nesting depth of PushDisable calls; layout is suspended while it is above zero and is
		/// never negative.
		/// </summary>
		private int				_count = 0;
		private Control			_control;
		#endregion
		#region private classes
		private class PELMETRALayoutStackPushPopSection : IDisposable
		{
			#region private members
			private PELMETRALayoutStack _updatingStack;
			private bool _popped = false;
			#endregion
			#region ctor
			public PELMETRALayoutStackPushPopSection ( PELMETRALayoutStack yUpdatingStack )
			{
				_updatingStack = yUpdatingStack;
				// The push happens in the constructor, so every created section owns exactly one
				// pop.
				_updatingStack.PushDisable ();
			}
			~PELMETRALayoutStackPushPopSection ()
			{
				// The finalizer does not pop, so a section that was never disposed keeps its push;
				// the control must not be touched from the finalizer thread.
				Dispose ( false );
			}
			#endregion
			#region IDisposable member
			/// <summary>
			/// Führt anwendungsspezifische Aufgabe beim Freigeben, Zurückgeben oder Zurücksetzen von nicht verwalteten Ressourcen aus.
			/// </summary>
			protected virtual void Dispose ( bool yInDispose )
			{
				lock ( this )
				{
					// _popped makes a second Dispose, or the finalizer after Dispose, a no-op, so
					// one section never pops twice.
					if ( yInDispose && ( _popped == false ) )
					{
						_updatingStack.PopDisable ();
						_popped = true;
					}
				}
			}
			public void	Dispose ()
			{
				Dispose ( true );
			}
			#endregion IDisposable member
		}
		#endregion
		#region ctor
		public PELMETRALayoutStack ( Control yControl )
		{
			_control = yControl;
		}
		#endregion
		#region object interface
		/// <summary>
		/// Gibt zurück ob das verknüpfte Control Änderungsupdates annehmen darf
		/// </summary>
		public bool Enabled
		{
			get
			{
				lock ( this )
				{
					return ( _count == 0 );
				}
			}
		}
		#endregion
		#region public methods
		public void PushDisable ()
		{
			lock ( this )
			{
				// SuspendLayout is called only on the change from 0 to 1; nested pushes just
				// count.
				if ( ( _count == 0 ) && ( _control != null ) )
				{
					_control.SuspendLayout ();
				}
				_count++;
			}
		}
		public void PopDisable ()
		{
            lock ( this )
            {
                // An extra pop at zero does not drive the count below zero.
                if (_count > 0)
                {
                    _count--;
                }
                // This also runs when the count was already zero, so an unmatched pop calls
                // ResumeLayout again.
                if ((_count == 0) && (_control != null))
                {
                    _control.ResumeLayout ();
                }
            }
        }
		/// <summary>
		/// Meant for a using block, so the matching pop runs even when an exception is thrown.
		/// </summary>
		public IDisposable PushPopSection()
		{
			return new PELMETRALayoutStackPushPopSection(this);
		}
		#endregion
	}
}
