/*
 * Decodes an n-bit symbol by walking a binary tree of adaptive bit models with the range decoder.
 * The tree lives in an array of 2^n models with the root at index 1; reaching a node m, bit b
 * leads to 2m+b.
 */
namespace SevenZip.Compression.RangeCoder
{
    internal struct BitTreeDecoder
    {
        #region Fields
		BitDecoder[] Models;
		int NumBitLevels;
        #endregion

        #region 公共接口
        public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			// Index 0 is never used, so initialisation starts at the root.
			for (uint i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint m = 1;
			// MSB first: bits 1,1,0 with n=3 take m 1→3→7→14; subtracting 8 gives 6.
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			return m - ((uint)1 << NumBitLevels);
		}

		public uint ReverseDecode(Decoder rangeDecoder)
		{
			uint m = 1;
			uint symbol = 0;
			// LSB first: bits 1,1,0 give symbol 1+2=3.
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}

        /// <summary>
        /// Same walk over a shared array, with the tree's root at startIndex+1.
        /// </summary>
        public static uint ReverseDecode(BitDecoder[] Models, uint startIndex,
            Decoder rangeDecoder, int NumBitLevels)
        {
            uint m = 1;
            uint symbol = 0;
            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                uint bit = Models[startIndex + m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                symbol |= (bit << bitIndex);
            }
            return symbol;
        }
        #endregion
    }
}
