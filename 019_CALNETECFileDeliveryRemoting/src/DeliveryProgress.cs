/*
 * Holds a fixed snapshot of count-based progress: the percentage is computed once in the
 * constructor and exposed read-only next to the raw counts.
 */
using System;
using System.Security.Cryptography;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FileDelivery.Remoting
{
	[Serializable()]
	[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
	public class DeliveryProgress
	{
		private long _totalCount = 0;
		private long _deliveredCount = 0;
		private double _percentage = 0;

		public DeliveryProgress(long yTotal, long yDelivered)
		{
			// A zero total reports 100 percent. Otherwise, for example, 50 of 200 gives 25.0, and
			// any result is clamped to the range 0 to 100.
			if (yTotal == 0)
			{ _percentage = 100.0; }
			else
			{
				_percentage = System.Convert.ToDouble(yDelivered) / yTotal * 100.0;
				if (_percentage < 0) { _percentage = 0; }
				if (_percentage > 100) { _percentage = 100; }
			}
			_totalCount = yTotal;
			_deliveredCount = yDelivered;
		}
		public long TotalCount { get { return _totalCount; } }
		public long DeliveredCount { get { return _deliveredCount; } }
		public double Percentage { get { return _percentage; } }
	}
}
