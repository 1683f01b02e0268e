using System;
using System.Collections.Generic;

namespace CALNETEC.Common
{
	/// <summary>Diese Klasse stellt Informationen zum Fortschritt von langdauernden Vorgängen bereit.</summary>
	[Serializable]
	public class Progress : ICloneable, IProgress
	{
		/// <summary>
		/// Every instance starts with a fresh ID, and Clone copies it, so a clone reports as the
		/// same operation.
		/// </summary>
		private Guid _vorgangID = Guid.NewGuid();
		private string _status = String.Empty;
		private string _subStatus = String.Empty;
		private ProgressValues _values = new ProgressValues();
		/// <summary>
		/// Holds the saved outer steps for nested sub-steps. PushProgress adds a flat copy of
		/// _values and PopProgress copies the top entry back into it.
		/// </summary>
		private Stack<ProgressValues> _valueStack = new Stack<ProgressValues>();

		[Serializable]
		private class ProgressValues
		{
			internal long _maxCount = 0;
			internal long _count = 0;
			internal double _maxPercent = 100.0;
			internal double _minPercent = 0.0;

			/// <summary>
			/// Field-by-field copy, so a stacked entry does not change when _values changes later.
			/// </summary>
			internal ProgressValues CloneFlat()
			{
				ProgressValues lNewObject = new ProgressValues();
				lNewObject._maxCount = _maxCount;
				lNewObject._count = _count;
				lNewObject._minPercent = _minPercent;
				lNewObject._maxPercent = _maxPercent;

				return lNewObject;
			}

			/// <summary>
			/// Copies into the existing object instead of replacing it, so _values keeps its
			/// identity.
			/// </summary>
			internal void ImportFlat(ProgressValues yOtherObject)
			{
				_maxCount = yOtherObject._maxCount;
				_count = yOtherObject._count;
				_minPercent = yOtherObject._minPercent;
				_maxPercent = yOtherObject._maxPercent;
			}
		}

		/// <summary>Dieser Wert legt die maximale zum Vorgang gehörige Zählerhöhung fest.</summary>
		/// <remarks>
		/// <para>Er stellt hier üblicherweise die Anzahl von zu bearbeitenden Objekten dar, kann aber als Faktor des Gesamtvorganges
		/// auch für andere Zwecke eingesetzt werden.</para>
		/// <para>Der Wert wird gegenüber MaxCountL bevorzugt eingesetzt, weil Integer als C#-Datentyp kompatibel zum Marshalling
		/// ist.</para>
		/// </remarks>
		public int MaxCount { get { return (int)_values._maxCount; } set { _values._maxCount = value; } }

		/// <summary>Dieser Wert legt die aktuelle zum Vorgang gehörige Zählerhöhung fest.</summary>
		/// <remarks>
		/// <para>Er stellt hier üblicherweise die Anzahl bereits bearbeiteter Objekte dar, kann aber als Faktor des Gesamtvorganges
		/// auch für andere Zwecke eingesetzt werden.</para>
		/// <para>Der Wert wird gegenüber CountL bevorzugt eingesetzt, weil Integer als C#-Datentyp kompatibel zum Marshalling
		/// ist.</para>
		/// </remarks>
		public int Count { get { return (int)_values._count; } set { _values._count = value; } }

		/// <summary>Dieser Wert legt die maximale zum Vorgang gehörige Zählerhöhung fest.</summary>
		/// <remarks>
		/// <para>Er stellt hier üblicherweise die Anzahl von zu bearbeitenden Objekten dar, kann aber als Faktor des Gesamtvorganges
		/// auch für andere Zwecke eingesetzt werden.</para>
		/// </remarks>
		public long MaxCountL { get { return _values._maxCount; } set { _values._maxCount = value; } }

		/// <summary>Dieser Wert legt die aktuelle zum Vorgang gehörige Zählerhöhung fest.</summary>
		/// <remarks>
		/// <para>Er stellt hier üblicherweise die Anzahl bereits bearbeiteter Objekte dar, kann aber als Faktor des Gesamtvorganges
		/// auch für andere Zwecke eingesetzt werden.</para>
		/// </remarks>
		public long CountL { get { return _values._count; } set { _values._count = value; } }

		/// <summary>Dieses Property gibt einen beliebigen Text aus, der den Vorgang beschreibt.</summary>
		public string Status { get { return _status; } set { _status = value; } }

		/// <summary>Dieses Property gibt einen zusätzlichen Text zum Status aus.</summary>
		public string SubStatus { get { return _subStatus; } set { _subStatus = value; } }

		/// <summary>Diese Property berechnet aus Minimal-, Maximal-, Aktuell- und Maximal-Elapsed-Count die prozentual zum Vorgang fertige Menge.</summary>
		public double PercentDouble
		{
			// Count at or above MaxCount, or a MaxCount of zero or less, yields MaxPercent, so an
			// operation without items reports as finished. Otherwise the count is mapped linearly
			// into the range: min 25, max 50, count 3 of 12 gives 25 + 25 * 3 / 12 = 31.25.
			get
			{
				// Berechnung
				if (_values._count >= _values._maxCount || _values._maxCount <= 0)
					return _values._maxPercent;
				else
					if (_values._count <= 0)
					return _values._minPercent;
				else
					return _values._minPercent + (_values._maxPercent - _values._minPercent) * 1.0 * _values._count / _values._maxCount;
			}
		}

		/// <summary>Diese Property berechnet aus Minimal-, Maximal-, Aktuell- und Maximal-Elapsed-Count die prozentual zum Vorgang fertige Menge.</summary>
		public decimal PercentDecimal { get { return Convert.ToDecimal(this.PercentDouble); } }

		/// <summary>Diese Property berechnet aus Minimal-, Maximal-, Aktuell- und Maximal-Elapsed-Count die prozentual zum Vorgang fertige Menge.</summary>
		public int PercentInt { get { return Convert.ToInt32(this.PercentDouble); } }

		/// <summary>Dieser Wert legt, relativ zum Gesamtvorgang, die Minimalmenge an ausgeführten Tätigkeiten für den aktuellen Vorgang fest.</summary>
		/// <remarks>
		/// <para>Er drückt in % des Wertes von 0.0 bis 100.0 aus, wie groß die bisher bearbeitete Gesamtmenge ist. Ist beispielsweise der Minimum Count auf 0 gesetzt,
		/// der Maximum Count auf 100 und der Minimum Percent auf 25% eingestellt, bedeutet es, daß relativ zum Gesamtvorgang, dessen Minimum 25% ist, mit diesem
		/// Vorgang erst 25% des Gesamtvorganges erledigt sind.</para>
		/// </remarks>
		public double MinPercent { get { return _values._minPercent; } set { if (value < _values._maxPercent) _values._minPercent = value; } }

		/// <summary>Dieser Wert legt, relativ zum Gesamtvorgang, die Maximalmenge an ausgeführten Tätigkeiten für den aktuellen Vorgang fest.</summary>
		/// <remarks>
		/// <para>Er drückt in % des Wertes von 0.0 bis 100.0 aus, wie groß die bisher bearbeitete Gesamtmenge ist. Ist beispielsweise der Minimum Count auf 0 gesetzt,
		/// der Maximum Count auf 100 und der Minimum Percent auf 25% eingestellt, bedeutet es, daß relativ zum Gesamtvorgang, dessen Minimum 25% ist, mit diesem
		/// Vorgang erst 25% des Gesamtvorganges erledigt sind.</para>
		/// </remarks>
		public double MaxPercent { get { return _values._maxPercent; } set { if (value > _values._minPercent) _values._maxPercent = value; } }

		/// <summary>Diese Property liefert bzw. setzt die eindeutige Kennung des Vorganges.</summary>
		public Guid VorgangID { get { return _vorgangID; } set { _vorgangID = value; } }

		/// <summary>
		/// Does nothing once Count has reached MaxCount, and nothing at all while MaxCount is 0.
		/// </summary>
		public void IncrementCount()
		{
			if (_values._count < _values._maxCount)
				lock (this)
					_values._count++;
		}

		/// <summary>
		/// Adds the step but clamps at MaxCount: count 8, max 10, increment 5 gives 10.
		/// </summary>
		public void IncrementCount(int yIncrement)
		{
			if (_values._count < _values._maxCount)
				lock (this)
				{
					_values._count += yIncrement;

					if (_values._count > _values._maxCount)
						_values._count = _values._maxCount;
				}
		}

		/// <summary>
		/// Same clamping as the int overload.
		/// </summary>
		public void IncrementCount(long yIncrement)
		{
			if (_values._count < _values._maxCount)
				lock (this)
				{
					_values._count += yIncrement;

					if (_values._count > _values._maxCount)
						_values._count = _values._maxCount;
				}
		}

		/// <summary>
		/// Only the count is reset; MaxCount and the percent range stay as they are.
		/// </summary>
		public void ResetCount()
		{
			lock (this)
				_values._count = 0;
		}

		/// <summary>
		/// Each push should be matched by a PopProgress to get back to the outer step.
		/// </summary>
		public void PushProgress()
		{
			_valueStack.Push(_values.CloneFlat());
		}

		/// <summary>
		/// Opens a sub-step whose span is the share of the outer range covered by the next outer
		/// step. With range 0–100 and count 2 of 4, the value is 50 before and 75 after, so the
		/// sub-step runs from 50 to 75.
		/// </summary>
		public void PushProgressAndSetMinMaxPercent(bool yResetCount = true)
		{
			long lvorCount = this.CountL;
			double lvorPercentage = this.PercentDouble;

			// die Zählung wird probeweise um einen Schritt erhöht,
			// um den Prozentwert nach dem aktuellen Schritt zu ermitteln
			this.IncrementCount();

			double lproPercentage = this.PercentDouble;

			// die ursprüngliche Zählung wird wiederhergestellt und es erfolgt
			// jetzt der PUSH, der den aktuellen Vorgang inkl. seiner Prozentwerte auf den Stack legt
			this.CountL = lvorCount;
			this.PushProgress();

			// MaxCount keeps the outer value here. The caller sets it for the sub-step.
			if (yResetCount)
				this.CountL = 0;

			// If the outer step is already at its end, both values are equal and the range is left
			// unchanged. Each setter ignores a value that would not keep min below max.
			if (lvorPercentage < lproPercentage)
			{
				this.MinPercent = lvorPercentage;
				this.MaxPercent = lproPercentage;
			}

		}

		/// <summary>
		/// An extra PopProgress on an empty stack leaves the current values as they are.
		/// </summary>
		public void PopProgress()
		{
			if (_valueStack.Count > 0)
			{
				ProgressValues v = _valueStack.Pop();
				if (v != null)
					_values.ImportFlat(v);
			}
		}

		/// <summary>
		/// Returns to the outer step and counts the finished sub-step as one outer step.
		/// </summary>
		public void PopProgressAndIncrement()
		{
			this.PopProgress();
			this.IncrementCount();
		}

		/// <summary>
		/// Opens a sub-step with PushProgressAndSetMinMaxPercent; disposing the section calls
		/// PopProgressAndIncrement and then reports to yPSink (a null sink is skipped).
		/// </summary>
		public IDisposable PushPopAndIncrementSection(IProgressSink yPSink)
		{
			return PushPopSectionWithCallback.Section(
				() => this.PushProgressAndSetMinMaxPercent(),
				() =>
				{
					this.PopProgressAndIncrement();
					this.SetProgress(yPSink);
				});
		}

		#region ICloneable Members

		/// <summary>
		/// The clone gets its own copies of the values and the stack, so pushes or pops on one
		/// object do not affect the other.
		/// </summary>
		public object Clone()
		{
			Progress clone = new Progress();
			clone._values = _values.CloneFlat();
			clone._status = _status;
			clone._subStatus = _subStatus;
			clone._vorgangID = _vorgangID;
			this.CloneStack(_valueStack, clone._valueStack);

			return clone;
		}

		/// <summary>
		/// A Stack enumerates top first. Inserting each later item at the front gives bottom-to-top
		/// order, so pushing the list rebuilds the same stack in yDest.
		/// </summary>
		private void CloneStack(Stack<ProgressValues> ySource,
			Stack<ProgressValues> yDest)
		{
			yDest.Clear();
			List<ProgressValues> tmp = new List<ProgressValues>();
			foreach (ProgressValues m in ySource)
			{
				if (tmp.Count <= 0)
					tmp.Add(m.CloneFlat());
				else
					tmp.Insert(0, m.CloneFlat());
			}
			foreach (ProgressValues m in tmp)
			{
				yDest.Push(m);
			}
		}

		/// <summary>
		/// A null sink or callback is skipped.
		/// </summary>
		public void SetProgress(IProgressSink yPSink)
		{
			if (yPSink != null)
				yPSink.SetProgress(this);
		}

		public void SetProgress(ProgressTellerDelegate yPCallBack)
		{
			if (yPCallBack != null)
				yPCallBack(this);
		}

		/// <summary>
		/// The callback runs first, then the sink.
		/// </summary>
		public void SetProgress(ProgressTellerDelegate yPCallBack, IProgressSink yPSink)
		{
			if (yPCallBack != null)
				yPCallBack(this);

			if (yPSink != null)
				yPSink.SetProgress(this);
		}

		#endregion

	}
}
