/*
 * Internal 16-byte struct with explicit layout: a type tag at offset 0 and overlapping value
 * fields at offset 8.
 */
namespace CALNETEC.Common.IFilters
{
	using System;
	using System.Runtime.InteropServices;

    [StructLayout( LayoutKind.Explicit, Size = 16 )]
    internal struct PropVariant
    {
	    [FieldOffset(0)]
        public short variantType;

	    /// <summary>
	    /// Every field at offset 8 shares the same bytes, so writing one overwrites the others;
	    /// read only the field that variantType indicates.
	    /// </summary>
	    [FieldOffset(8)]
        public IntPtr pointerValue;

	    [FieldOffset(8)]
        public byte byteValue;

	    [FieldOffset(8)]
        public long longValue;

        [FieldOffset(8)]
        public double dateValue;

        [FieldOffset(8)]
        public short boolValue;
    }
}
