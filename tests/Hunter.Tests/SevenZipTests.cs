/*
 * Checks the range decoder and its three-bit BitTreeDecoder on fixed inputs and on bytes from
 * TestRangeEncoder, a matching encoder. Each bit is coded against an 11-bit probability that
 * starts at 1024. The round-trip test encodes in the decoder's own bit order and node indices, so
 * both sides adapt their models alike.
 */
using System.Collections.Generic;
using System.IO;
using SevenZip.Compression.RangeCoder;
using Xunit;

namespace Hunter.Tests
{
    public class SevenZipTests
    {
        static Decoder DecoderOver(byte[] bytes)
        {
            var decoder = new Decoder();
            decoder.Init(new MemoryStream(bytes));
            return decoder;
        }

        [Fact]
        public void AllZeroInputDecodesSymbolZero()
        {
            // Zero bytes keep the code below every bound, so each bit is 0.
            var decoder = DecoderOver(new byte[32]);
            var tree = new BitTreeDecoder(3);
            tree.Init();
            Assert.Equal(0u, tree.Decode(decoder));
            Assert.Equal(0u, tree.ReverseDecode(decoder));
        }

        [Fact]
        public void AllOnesInputDecodesTheHighestSymbol()
        {
            var bytes = new byte[32];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = 0xFF;
            var decoder = DecoderOver(bytes);
            var tree = new BitTreeDecoder(3);
            tree.Init();
            // 0xFF bytes keep the code at or above every bound, so each bit is 1, giving symbol 7
            // in either bit order.
            Assert.Equal(7u, tree.Decode(decoder));
            Assert.Equal(7u, tree.ReverseDecode(decoder));
        }

        [Fact]
        public void EncodedSymbolsDecodeInOrderAsTheModelsAdapt()
        {
            // Most significant bit first for Decode, least significant first for ReverseDecode,
            // each bit through its tree node's model, as the decoder walks them.
            var symbols = new uint[] { 5, 5, 0, 7, 1, 6, 6, 6, 2, 3 };
            var encoder = new TestRangeEncoder();
            // There is one model array per tree because each tree adapts on its own; node indices
            // start at 1, so index 0 is never touched.
            var forward = new ushort[16];
            var reverse = new ushort[16];
            for (int i = 0; i < 16; i++) forward[i] = reverse[i] = 1024;
            foreach (var s in symbols)
            {
                uint m = 1;
                // Node m becomes m*2+bit after each bit, most significant bit first: symbol 6
                // (110) uses nodes 1, 3 and 7.
                for (int b = 2; b >= 0; b--) { uint bit = (s >> b) & 1; encoder.Encode(forward, m, bit); m = (m << 1) | bit; }
                m = 1;
                // Least significant bit first: symbol 6 sends bits 0, 1, 1 through nodes 1, 2 and
                // 5.
                for (int b = 0; b < 3; b++) { uint bit = (s >> b) & 1; encoder.Encode(reverse, m, bit); m = (m << 1) | bit; }
            }
            var decoder = DecoderOver(encoder.Finish());
            var decodeTree = new BitTreeDecoder(3);
            var reverseTree = new BitTreeDecoder(3);
            decodeTree.Init();
            reverseTree.Init();
            foreach (var s in symbols)
            {
                Assert.Equal(s, decodeTree.Decode(decoder));
                Assert.Equal(s, reverseTree.ReverseDecode(decoder));
            }
        }

        /// <summary>The encoding side of the range coder, to make input for the decoder.</summary>
        class TestRangeEncoder
        {
            readonly List<byte> output = new List<byte>();
            ulong low;
            uint range = 0xFFFFFFFF;
            byte cache;
            long cacheSize = 1;

            public void Encode(ushort[] probs, uint index, uint bit)
            {
                // Bit 0 keeps the lower part of range and raises the probability by a 32nd of its
                // gap to 2048; bit 1 takes the rest of range and lowers the probability by a 32nd.
                uint bound = (range >> 11) * probs[index];
                if (bit == 0) { range = bound; probs[index] += (ushort)((2048 - probs[index]) >> 5); }
                else { low += bound; range -= bound; probs[index] -= (ushort)(probs[index] >> 5); }
                while (range < (1u << 24)) { range <<= 8; ShiftLow(); }
            }

            void ShiftLow()
            {
                // A byte is written only when no carry can still reach it; a carry in bit 32 is
                // added to the cache and turns held 0xFF bytes into 0x00.
                if ((uint)low < 0xFF000000 || (uint)(low >> 32) == 1)
                {
                    byte temp = cache;
                    do { output.Add((byte)(temp + (low >> 32))); temp = 0xFF; } while (--cacheSize != 0);
                    cache = (byte)((uint)low >> 24);
                }
                cacheSize++;
                low = ((uint)low & 0x00FFFFFF) << 8;
            }

            public byte[] Finish()
            {
                for (int i = 0; i < 5; i++) ShiftLow();
                return output.ToArray();
            }
        }
    }
}
