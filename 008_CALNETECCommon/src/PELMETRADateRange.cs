using System;
using System.Xml;
using System.Xml.Serialization;

namespace CALNETEC.Common
{
    /// <summary>
    /// represents a date-range from Begin till End
    /// </summary>
    [Serializable]
    public class PELMETRADateRange : IXmlNodeSaveable
    {
        #region Member

        /// <summary>
        /// DateTime.MinValue marks an unset bound. A range with both bounds at MinValue counts as
        /// empty, the same as after Clear.
        /// </summary>
        private DateTime _begin = DateTime.MinValue;
        private DateTime _end = DateTime.MinValue;

        #endregion

        #region Construction
        /// <summary>
        /// creates a new instance of <c>PELMETRADateRange</c>
        /// </summary>
        public PELMETRADateRange()
        {
        }

        /// <summary>
        /// creates a new instance of <c>PelmetraDateRange</c> from other instance
        /// </summary>
        /// <param name="other"></param>
        public PELMETRADateRange(PELMETRADateRange other)
        {
            // A null source throws NullReferenceException.
            ImportFrom(other);
        }

        /// <summary>
        /// creates a new instance of <c>PelmetraDateRange</c> from one date
        /// </summary>
        /// <param name="yBegin"></param>
        public PELMETRADateRange(DateTime yBegin)
        {
            // A single-date range contains only that exact instant, time of day included.
            _begin = yBegin;
            _end = yBegin;
        }

        /// <summary>
        /// creates a new instance of <c>PELMETRADateRange</c> for this date-range
        /// </summary>
        /// <param name="yBegin"></param>
        /// <param name="yEnd"></param>
        public PELMETRADateRange(DateTime yBegin, DateTime yEnd)
        {
            _begin = yBegin;
            _end = yEnd;
        }

        /// <summary>
        /// clears the date-range
        /// </summary>
        public void Clear()
        {
            _begin = DateTime.MinValue;
            _end = DateTime.MinValue;
        }

        /// <summary>
        /// updates the instance from an other instance
        /// </summary>
        /// <param name="other"></param>
        public void ImportFrom(PELMETRADateRange other)
        {
            _begin = other.Begin;
            _end = other.End;
        }

        /// <summary>
        /// creates a clone of this instance
        /// </summary>
        /// <returns></returns>
        public PELMETRADateRange GetClone()
        {
            return new PELMETRADateRange(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// gets or sets the beginning of the date-range
        /// </summary>
        public DateTime Begin
        {
            get { return _begin; }
            set { _begin = value; }
        }

        /// <summary>
        /// gets or sets the end of the date-range
        /// </summary>
        public DateTime End
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// gets a value that indicates whether the date-range is empty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _begin == DateTime.MinValue && _end == DateTime.MinValue;
            }
        }

        /// <summary>
        /// gets the duration-time-span of the date-range
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // Computed as End minus Begin, so 10:00 to 12:30 gives 2:30. An unset End with a
                // set Begin gives a negative span.
                return _end.Subtract(_begin);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// checks whether this test-date is a part of this date-range
        /// </summary>
        /// <param name="yDate"></param>
        /// <returns></returns>
        public bool Contains(DateTime yDate)
        {
            // An unset End makes the range open-ended, containing every date from Begin on.
            // Otherwise both bounds are inclusive.
            if (_end == DateTime.MinValue)
            {
                return yDate >= Begin;
            }
            else
            {
                return yDate >= Begin && yDate <= End;
            }
        }

        /// <summary>
        /// reads this Instance from XmlNode
        /// </summary>
        /// <param name="yNode"></param>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // Missing attributes read as MinValue, which leaves that bound unset.
            _begin = XmlHelper.GetAttributeValue("Begin", DateTime.MinValue, yNode);
            _end = XmlHelper.GetAttributeValue("End", DateTime.MinValue, yNode);
        }

        /// <summary>
        /// writes this Instance to XmlNode
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Begin", _begin, yNode, yDocument);
            XmlHelper.SetAttributeValue("End", _end, yNode, yDocument);
        }
        #endregion
    }
}
