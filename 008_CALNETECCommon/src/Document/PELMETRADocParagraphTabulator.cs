/*
 * Describes one tab stop by its position in millimetres, a fixed flag and an alignment type, and
 * orders tab stops by position. Changing the position through PositionMM asks the owning
 * collection, if one is set, to resort itself, which keeps that collection ordered. The tab stop
 * can be read from and written to XML, cloned and imported. PELMETRADocParagraphTabulatorComparer
 * provides the same position order for non-generic sorting, with nulls placed first.
 */
using System;
using System.Xml;

namespace CALNETEC.Common.Document
{
	[Serializable()]
	public class PELMETRADocParagraphTabulator : IComparable, IComparable<PELMETRADocParagraphTabulator>, IXmlNodeSaveable, ICloneable
	{
		// --------------------------------------------------------------------
		// Private member field definitions
		// --------------------------------------------------------------------
		private PELMETRADocParagraphTabulatorCollection _parent;
		private float _position;
		/// <summary>
		/// Defaults to true, and is changed only through SetFixedTab, Import or ReadFromXmlNode.
		/// </summary>
		private bool _isFixedTab = true;
		private PELMETRADocParagraphTabulatorType _type;


		// --------------------------------------------------------------------
		// Constructor
		// --------------------------------------------------------------------
		public PELMETRADocParagraphTabulator() : base()
		{
		}

		// --------------------------------------------------------------------
		public PELMETRADocParagraphTabulator(float yPosition):this(yPosition, PELMETRADocParagraphTabulatorType.Left)
		{
		}
		// --------------------------------------------------------------------
		public PELMETRADocParagraphTabulator(float yPosition, PELMETRADocParagraphTabulatorType yType):this()
		{
			_position = yPosition;
			_type = yType;
		}

		// --------------------------------------------------------------------
		// Public methods
		// --------------------------------------------------------------------
		public float PositionMM
		{
			get { return _position; }
			set
            {
                // Resorts only on an actual change and only when the tab stop has a parent. Import
                // and ReadFromXmlNode write _position directly and do not trigger a resort.
                if (_position != value)
                {
                    _position = value;
                    if (_parent!=null)
                    {
                        _parent.Resort();
                    }
                }
            }
		}

		public bool IsFixedTab
        {
			get { return _isFixedTab; }
        }

		internal void SetFixedTab(bool yValue)
        {
			_isFixedTab = yValue;
        }

        internal void SetParent(PELMETRADocParagraphTabulatorCollection yParent)
        {
            _parent = yParent;
        }

        internal PELMETRADocParagraphTabulatorCollection Parent
        {
            get {return _parent; }
        }


        public void ReadFromXmlNode(XmlNode yNode)
		{
			// Missing attributes give position 0 and type Left.
			_position = XmlHelper.GetAttributeValue("Position",0.0f, yNode);
			// Die Option ist neu, alle vorhandenen Tabulatoren sind aber default als fest gesetzt.
			_isFixedTab = XmlHelper.GetAttributeValue("IsFixedTab", true, yNode);
			_type = XmlHelper.GetAttributeValue("Type", PELMETRADocParagraphTabulatorType.Left, yNode);
		}

		// --------------------------------------------------------------------
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("Position", _position, yNode, yDocument);
			XmlHelper.SetAttributeValue("IsFixedTab", _isFixedTab, yNode, yDocument);
			XmlHelper.SetAttributeValue("Type", _type, yNode, yDocument);
		}

		// --------------------------------------------------------------------
		public object Clone()
		{
			// The clone has no parent, so setting PositionMM here causes no resort. The parent is
			// not copied, and neither Clone nor Import copies it.
			return new PELMETRADocParagraphTabulator() { PositionMM = _position, _isFixedTab = this._isFixedTab, Type = _type };
		}
		// --------------------------------------------------------------------
		public void Import(PELMETRADocParagraphTabulator yOther)
		{
			_position = yOther._position;
            _isFixedTab = yOther._isFixedTab;
            _type = yOther._type;
		}

		// --------------------------------------------------------------------
		// Public property definitions
		// --------------------------------------------------------------------
		public PELMETRADocParagraphTabulatorType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		// --------------------------------------------------------------------
		// IComparable-Methoden
		// --------------------------------------------------------------------
		public int CompareTo(object obj)
		{
			PELMETRADocParagraphTabulator lOther = obj as PELMETRADocParagraphTabulator;
			// Null or an object of another type sorts before this tab stop.
			if (lOther == null)
				return 1;

			// float.CompareTo places NaN before every number.
			return this.PositionMM.CompareTo(lOther.PositionMM);
		}

		// --------------------------------------------------------------------
		public int CompareTo(PELMETRADocParagraphTabulator other)
		{
			return CompareTo((object)other);
		}
	}


	// --------------------------------------------------------------------
	[Serializable()]
	public class PELMETRADocParagraphTabulatorComparer : System.Collections.IComparer
	{
		#region IComparer-Member

		public int Compare(object x, object y)
		{
			PELMETRADocParagraphTabulator lLeft = x as PELMETRADocParagraphTabulator;
			PELMETRADocParagraphTabulator lRight = y as PELMETRADocParagraphTabulator;

			// Null sorts before any tab stop, and two nulls are equal.
			if (lLeft == null && lRight != null)
				return -1;
			if (lLeft != null && lRight == null)
				return 1;
			if (lLeft == null && lRight == null)
				return 0;

			// Example: positions 20 and 40 give -1. A NaN position fails both tests and compares
			// as equal to any position.
			if (lLeft.PositionMM < lRight.PositionMM)
				return -1;
			if (lLeft.PositionMM > lRight.PositionMM)
				return 1;

			return 0;
		}

		#endregion

		// --------------------------------------------------------------------
	}
}
