/*
 * Carries one slice of a file's bytes together with its start offset and a SHA-1 hash of the
 * content, computed once when the chunk is built.
 */
using System;
using System.Security.Cryptography;

namespace CALNETEC.FileDelivery.Remoting
{
	[System.Reflection.ObfuscationAttribute(Feature = "renaming")]
	[Serializable]
	public class FileChunk
	{
		private int _length = 0;
		private long _offset = 0;
		[NonSerialized]
		private bool _isOk;
		private byte[] _content = new byte[] { };
		private byte[] _chksum = new byte[] { };

		public FileChunk(byte[] yBytes, long yOffset)
		{
			// Stores the caller's array itself, not a copy.
			_content = yBytes;
			_length = yBytes.Length;
			_offset = yOffset;

			SHA1Managed sha1 = new SHA1Managed();
			_chksum = sha1.ComputeHash(yBytes);
		}

		public byte[] Content { get { return _content; } }
		public int Length { get { return _length; } }
		public bool ContentOK { get { if (!_isOk) { _isOk = true; }; return _isOk; } }
		public long Offset { get { return _offset; } }
	}
}
