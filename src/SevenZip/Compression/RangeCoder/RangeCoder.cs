/*
 * Decoder holds the range and the code read from a byte stream. Each BitDecoder is an adaptive
 * probability that splits that range, picks a bit and updates itself. Every Decode ends with
 * Normalize, which reads more bytes whenever the range drops below 2^24.
 */
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
    /// <summary>
    /// Range decoder over a byte stream. Init reads the first five bytes into Code.
    /// </summary>
    internal class Decoder
    {
        public const uint kTopValue = 1 << 24;

        public uint Range;
        public uint Code;
        public Stream Stream;

        public void Init(Stream stream)
        {
            Stream = stream;
            Code = 0;
            Range = 0xFFFFFFFF;
            // Code is 32 bits, so the first of the five bytes is shifted out entirely. At end of
            // stream ReadByte returns -1, which the byte cast turns into 0xFF.
            for (int i = 0; i < 5; i++)
                Code = (Code << 8) | (byte)Stream.ReadByte();
        }

        public void Normalize()
        {
            // Keeps Range at least 2^24: each pass shifts in one byte and multiplies Range by 256.
            while (Range < kTopValue)
            {
                Code = (Code << 8) | (byte)Stream.ReadByte();
                Range <<= 8;
            }
        }
    }

    /// <summary>
    /// One adaptive bit model: Prob is the chance of a 0, out of 2^11.
    /// </summary>
    internal struct BitDecoder
    {
        public const int kNumBitModelTotalBits = 11;
        public const uint kBitModelTotal = 1 << kNumBitModelTotalBits;
        const int kNumMoveBits = 5;

        uint Prob;

        public void Init() { Prob = kBitModelTotal >> 1; }

        public uint Decode(Decoder rangeDecoder)
        {
            // The part of the range that stands for a 0. With Range 0xFFFFFFFF and Prob 1024,
            // bound = 2097151 × 1024 = 2147482624, about half.
            uint bound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
            uint bit;
            if (rangeDecoder.Code < bound)
            {
                rangeDecoder.Range = bound;
                // Moves Prob 1/32 of the way toward 2048; from 1024 it becomes 1056 after a 0.
                Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
                bit = 0;
            }
            else
            {
                rangeDecoder.Range -= bound;
                rangeDecoder.Code -= bound;
                // After a 1, Prob drops by 1/32 of itself; from 1024 it becomes 992.
                Prob -= Prob >> kNumMoveBits;
                bit = 1;
            }
            rangeDecoder.Normalize();
            return bit;
        }
    }
}
