/*
 * Represents one text value in the table grid. The text is never null after construction, and
 * ConvertTextAs reads it as another type, falling back to a default.
 */
using System;

namespace CALNETEC.Windows.Forms.DataTables
{
    [Serializable]
    public class PELMETRADataTableCell : PELMETRADataTableChildObject
    {
        public PELMETRADataTableRow Row
        {
            get
            {
                return _row;
            }
        }

        public PELMETRADataTableColumn Column
        {
            get
            {
                return _column;
            }
        }

        String _text = "";

        public PELMETRADataTableCell()
        {
        }

        /// <summary>
        /// A null text is stored as an empty string, so Text does not return null unless it is set
        /// to null later.
        /// </summary>
        public PELMETRADataTableCell(String yText)
        {
            if (yText == null)
            {
                _text = "";
                return;
            }
            this._text = yText;
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Any exception thrown by the conversion is caught and yDefault is returned, so bad text
        /// never reaches the caller as an error.
        /// </summary>
        public T ConvertTextAs<T>(T yDefault)
        {
            try
            {
                return Text.E2XConvertTo<T>();
            }
            catch (Exception)
            {

                return yDefault;
            }
        }
    }
}
