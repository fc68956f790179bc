/*
 * Holds SPS syntax values as ParseSps reads them, with Minus and Plus values kept as coded; fields
 * the parser does not reach keep their defaults.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265SequenceParameterSet : H265ProfileTierBase
	{
		public H265SequenceParameterSet()
		{
			// Room for 32 sub-layers, though the 3-bit count allows at most 8. When ordering info
			// is not given per sub-layer, only the highest index is filled.
			MaxDecoderPicBufferingMinus1 = new long[ 32 ];
			MaxNumReorderPics = new long[ 32 ];
			MaxLatencyIncreasePlus1 = new long[ 32 ];
		}

		public long BitDepthChromaMinus8 { get; internal set; }

		/// <summary>
		/// Add 8 to get the bit depth: a coded 2 means 10-bit samples.
		/// </summary>
		public long BitDepthLumaMinus8 { get; internal set; }

		public long ChromaFormatIdc { get; internal set; }

		public long ConformanceWindowBottomOffset { get; internal set; }

		public bool ConformanceWindowFlag { get; internal set; }

		public long ConformanceWindowLeftOffset { get; internal set; }

		public long ConformanceWindowRightOffset { get; internal set; }

		public long ConformanceWindowTopOffset { get; internal set; }

		/// <summary>
		/// A coded 4 gives a picture order count LSB range of 2^8 = 256.
		/// </summary>
		public long Log2MaxPicOrderCntLsbMinus4 { get; internal set; }

		public long MaxSubLayersMinus1 { get; internal set; }

		public long PicHeightInLumaSamples { get; internal set; }

		public long PicWidthInLumaSamples { get; internal set; }

		public bool SeparateColorFlag { get; internal set; }

		public long SequenceParameterSetId { get; internal set; }

		public bool SubLayerOrderingInfoPresentFlag { get; internal set; }

		public bool TemporalIdNestingFlag { get; internal set; }

		public long VideoParameterSetId { get; internal set; }

		public long[] MaxDecoderPicBufferingMinus1 { get; set; }

		public long[] MaxNumReorderPics { get; set; }

		public long[] MaxLatencyIncreasePlus1 { get; set; }

		/// <summary>
		/// Example: a coded 0 here and a Log2DiffMaxMinLumaCodingBlockSize of 3 give 8x8 minimum
		/// and 64x64 largest coding blocks.
		/// </summary>
		public long Log2MinLumaCodingBlockSizeMinus3 { get; internal set; }

		public long Log2DiffMaxMinLumaCodingBlockSize { get; internal set; }

		public long Log2MinTransformBlockSizeMinus2 { get; internal set; }

		public long Log2DiffMaxMinTransformBlockSize { get; internal set; }

		public long MaxTransformHierarchyDepthInter { get; internal set; }

		public long MaxTransformHierarchyDepthIntra { get; internal set; }

		public bool ScalingListEnabledFlag { get; internal set; }

		public bool ScalingListDataPresentFlag { get; internal set; }

		public bool AmpEnabledFlag { get; internal set; }

		public bool SampleAdaptiveOffsetEnabledFlag { get; internal set; }

		public bool PcmEnabledFlag { get; internal set; }

		public long PcmSampleBitDepthLumaMinus1 { get; internal set; }

		public long PcmSampleBitDepthChromaMinus1 { get; internal set; }

		public long Log2MinPcmLumaCodingBlockSizeMinus3 { get; internal set; }

		public long Log2DiffMaxMinPcmLumaCodingBlockSize { get; internal set; }

		public bool PcmLoopFilterDisabledFlag { get; internal set; }

		public long NumShortTermRefPicSets { get; internal set; }
	}
}
