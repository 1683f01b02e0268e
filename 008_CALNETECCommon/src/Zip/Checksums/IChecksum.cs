/*
 * Declares a resettable checksum fed by single values, whole buffers or buffer slices.
 */
namespace CALNETEC.Common.Zip.Checksums
{
	public interface IChecksum
	{
		long Value
		{
			get;
		}

		void Reset();

		void Update(int bval);

		void Update(byte[] buffer);

		void Update(byte[] buf, int off, int len);
	}
}
