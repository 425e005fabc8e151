// Stand-in for the LZMA SDK's range decoder and bit model, which this project lacks; BitTreeDecoder calls them.
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
    /// <summary>
    /// The SDK's range decoder also decodes direct bits, normalizes and releases its stream, but
    /// this stub keeps only Init and the state BitDecoder.Decode uses.
    /// </summary>
    internal class Decoder
    {
        public const uint kTopValue = 1u << 24;

        public uint Range;

        public uint Code;

        public Stream Stream;

        public void Init(Stream stream)
        {
            Stream = stream;
            Code = 0;
            Range = 0xFFFFFFFF;
            for (int i = 0; i < 5; i++)
            {
                Code = (Code << 8) | (byte)Stream.ReadByte();
            }
        }
    }

    /// <summary>
    /// An adaptive probability (11 bits) that a bit is 0.
    /// </summary>
    internal struct BitDecoder
    {
        const int kNumBitModelTotalBits = 11;

        const int kNumMoveBits = 5;

        uint Prob;

        public void Init()
        {
            Prob = 1u << (kNumBitModelTotalBits - 1);
        }

        public uint Decode(Decoder rangeDecoder)
        {
            uint bound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
            uint bit;
            if (rangeDecoder.Code < bound)
            {
                rangeDecoder.Range = bound;
                Prob += ((1u << kNumBitModelTotalBits) - Prob) >> kNumMoveBits;
                bit = 0;
            }
            else
            {
                rangeDecoder.Range -= bound;
                rangeDecoder.Code -= bound;
                Prob -= Prob >> kNumMoveBits;
                bit = 1;
            }
            if (rangeDecoder.Range < Decoder.kTopValue)
            {
                rangeDecoder.Code = (rangeDecoder.Code << 8) | (byte)rangeDecoder.Stream.ReadByte();
                rangeDecoder.Range <<= 8;
            }
            return bit;
        }
    }
}
