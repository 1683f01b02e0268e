/*
 * Carries a splitter result as either a new size or a distance, with EventType recording which was
 * supplied. The setters OR their flag in, so setting both marks both. The parameterless
 * constructor leaves EventType at its zero value.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Splitters
{
	[Serializable]
	public class PELMETRASplitterEventArgs : EventArgs
	{
		private PELMETRASplitterEventType _eventType;
		private Size _newSize;
		private Point _distance;

		public PELMETRASplitterEventArgs()
		{
		}

		public PELMETRASplitterEventArgs(Point  yDistance)
		{
			_eventType = PELMETRASplitterEventType.Distance;
			_distance = yDistance;
		}
		
		public PELMETRASplitterEventArgs(Size yNewSize)
		{
			_eventType = PELMETRASplitterEventType.NewSize;
			_newSize = yNewSize;
		}
		public Size NewSize
		{
			get { return _newSize; }
			set
			{
				_newSize = value;
				_eventType |= PELMETRASplitterEventType.NewSize;
			}
		}
		
		public Point Distance
		{
			get { return _distance; }
			set 
			{
				_distance = value;
				_eventType |= PELMETRASplitterEventType.Distance;
			}
		}
		public PELMETRASplitterEventType EventType
		{
			get { return _eventType; }
		}
	} 
}
