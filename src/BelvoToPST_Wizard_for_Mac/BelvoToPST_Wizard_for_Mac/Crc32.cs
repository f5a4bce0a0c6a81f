/*
 * Computes the standard CRC-32 of a byte array using System.IO.Hashing.
 */
namespace DorlaNex
{
	public static class Crc32
	{
		public static uint CountCrc (byte[] bytes)
		{
			return System.IO.Hashing.Crc32.HashToUInt32 (bytes);
		}
	}
}
