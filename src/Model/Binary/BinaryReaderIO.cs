/*
 * Decodes variable-length integers from a stream: each byte holds seven value bits, lowest group
 * first, and its high bit says whether another byte follows. Read7BitInt uses the base reader's
 * 32-bit decoder, Read7BitLong is the 64-bit form, and PosNegLong turns a decoded value into a
 * signed one.
 */
using System;
using System.IO;

namespace MyTrax.Model.Binary
{
    public class BinaryReaderIO : BinaryReader
	{
		public BinaryReaderIO(Stream stream) : base(stream)
		{ }
 
		public int Read7BitInt()
		{
            return base.Read7BitEncodedInt();
		}

        public long Read7BitLong()
        {
            long b;
            long output = 0;
            int bits = 0;

            // Each byte's low seven bits are placed at the current shift; at shift 63 only one bit
            // is left, so a final byte above 1 cannot fit in a long and throws.
            do {
                b = this.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                output |= ((b & 0x7F) << bits);

                if (bits >= 63)
                {
                    if (b > 1)
                    {
                        throw new OverflowException();
                    }
                    return output;
                }

                if ((b & 128) == 0)
                {
                    return output;
                }

                bits += 7;
            } while (true);
        }

        /// <summary>
        /// Odd values become negative and even values are halved: 4 gives 2, 5 gives (5-1)/2 = 2
        /// and then -2.
        /// </summary>
        public long PosNegLong(long value)
        {
            if ((value & 0x01) == 0x01)
            {
                value--;
                value /= 2;
                value = -value;
            }
            else
            {
                value /= 2;
            }
            return value;
        }
	}
}
