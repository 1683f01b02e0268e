/*
 * Event arguments carrying one caller-defined condition value of type T.
 */
using System;

namespace CALNETEC.Windows.Forms{
	public class ConditionalEventArgs<T>: EventArgs {
		public T Condition { get; set; }
		public ConditionalEventArgs(T yCondition) {
			this.Condition = yCondition;
		}
	}
}
