/*
 * Computes the zip-style CRC-32 of a byte stream: a 256-entry table built once per type drives a
 * byte-at-a-time update of _crc, which Reset sets back to zero.
 */
namespace CALNETEC.Common.Zip.Checksums
{
	/// <summary>
	/// CRC-32 wie bei Zip (Polynom 0xEDB88320); Value ist die Prüfsumme über alle bisher
	/// mit Update übergebenen Bytes.
	/// </summary>
	public sealed class Crc32 : IChecksum
	{
		private static readonly uint[] _crcTable = CreateTable();

		private uint _crc = 0;

		private static uint[] CreateTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					if ((c & 1) != 0)
						c = 0xEDB88320 ^ (c >> 1);
					else
						c = c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		public long Value
		{
			get { return _crc; }
		}

		public void Reset()
		{
			_crc = 0;
		}

		public void Update(int bval)
		{
			// The stored sum is kept inverted, so it is flipped before the table step and back
			// after it; zero is the sum of no bytes.
			uint c = _crc ^ 0xFFFFFFFF;
			c = _crcTable[(c ^ (uint)bval) & 0xFF] ^ (c >> 8);
			_crc = c ^ 0xFFFFFFFF;
		}

		public void Update(byte[] buffer)
		{
			Update(buffer, 0, buffer.Length);
		}

		public void Update(byte[] buf, int off, int len)
		{
			uint c = _crc ^ 0xFFFFFFFF;
			for (int i = off; i < off + len; i++)
			{
				c = _crcTable[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
			}
			_crc = c ^ 0xFFFFFFFF;
		}
	}
}
