/*
 * Holds one attachment's content, as a byte array or as text, along with its attachment type and
 * content data type. Text content starts empty rather than null. The two type setters are
 * internal, so only this assembly assigns them, while callers set content through SetBinaryContent
 * and SetTextContent.
 */
using System;

namespace CALNETEC.Mime
{
	/// <summary>
	/// Summary description for Attachement.
	/// </summary>
	[Serializable]
	public class MimeAttachment : MimeMessageSubElementBase
	{
		private MimeAttachmentType _attachmentType;
		private byte[] _attachmentBinaryContent;
		private string _attachmentTextContent = "";
        private MimeAttachmentContentDataType _dataType;
        
        public MimeAttachment()
		{
		}

		public MimeAttachmentType AttachmentType 
		{
			get{return _attachmentType;}
			internal set{_attachmentType = value;}
		}

		public byte[] AttachmentBinaryContent 
		{
			get{return _attachmentBinaryContent;}
		}

        public MimeAttachmentContentDataType DataType
        {
            get { return _dataType; }
            internal set { _dataType = value; }
        }

		public string AttachmentTextContent 
		{
			get{return _attachmentTextContent;}
		}

		public void SetBinaryContent(byte[] yBinary)
		{
			_attachmentBinaryContent = yBinary;
		}

		public void SetTextContent(string yText)
		{
			_attachmentTextContent = yText;
		}
	}
}
