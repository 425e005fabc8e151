/*
 * Decodes an N-bit symbol as a walk down a binary tree of adaptive bit models, one range-decoder
 * bit per level, either most significant bit first or least significant bit first.
 */
namespace SevenZip.Compression.RangeCoder
{
	internal struct BitTreeDecoder
	{
		private BitDecoder[] Models;

		private int NumBitLevels;

		public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			// Index 0 is never used, since nodes run from 1 to 2^N-1; this is why Init starts at
			// 1.
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (uint i = 1u; i < 1 << NumBitLevels; i++)
			{
				Models[i].Init();
			}
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint m = 1u;
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
			{
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			}
			// After NumBitLevels bits, m lies in [2^N, 2^(N+1)). Subtracting 2^N leaves the
			// value: for N=3, bits 1,0,1 give 13-8=5.
			return m - (uint)(1 << NumBitLevels);
		}

		public uint ReverseDecode(Decoder rangeDecoder)
		{
			uint m = 1u;
			uint symbol = 0u;
			// Bits arrive least significant first: for N=3, bits 1,0,1 give 1+0+4=5.
			for (int i = 0; i < NumBitLevels; i++)
			{
				uint bit = Models[m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= bit << i;
			}
			return symbol;
		}

		/// <summary>
		/// Same walk over a shared model array; it reads indices startIndex+1 up to
		/// startIndex+2^N-1.
		/// </summary>
		public static uint ReverseDecode(BitDecoder[] Models, uint startIndex, Decoder rangeDecoder, int NumBitLevels)
		{
			uint m = 1u;
			uint symbol = 0u;
			for (int i = 0; i < NumBitLevels; i++)
			{
				uint bit = Models[startIndex + m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= bit << i;
			}
			return symbol;
		}
	}
}
