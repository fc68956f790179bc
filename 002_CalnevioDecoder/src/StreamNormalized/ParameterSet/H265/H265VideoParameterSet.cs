/*
 * Holds VPS syntax values as ParseVps reads them. The sub-layer arrays and a 32 by 32 layer table
 * are allocated up front so the parser can index them directly.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265VideoParameterSet : H265ProfileTierBase
	{
		public H265VideoParameterSet()
		{
			MaxDecoderPicBufferingMinus1 = new long[ 32 ];
			MaxNumReorderPics = new long[ 32 ];
			MaxLatencyIncreasePlus1 = new long[ 32 ];

			// Row j marks which layer ids belong to layer set j; ParseVps starts at row 1, so row
			// 0 is never filled.
			LayerIdIncludedFlag = new bool[32][];
			for (int i = 0; i < 32; ++i)
				LayerIdIncludedFlag[i] = new bool[32];

		}

		public long MaxLayersMinus1 { get; internal set; }

		public long VideoParameterSetId { get; set; }

		public long MaxSubLayersMinus1 { get; set; }

		public bool TemporalIdNestingFlag { get; set; }

		public bool SubLayerOrderingInfoPresentFlag { get; set; }

		public long[] MaxDecoderPicBufferingMinus1 { get; set; }

		public long[] MaxNumReorderPics { get; set; }

		public long[] MaxLatencyIncreasePlus1 { get; set; }

		public long MaxLayerId { get; internal set; }

		public long NumLayerSetsMinus1 { get; internal set; }

		public bool[][] LayerIdIncludedFlag { get; set; }

		public bool TimingInfoPresentFlag { get; internal set; }

		/// <summary>
		/// Both timing values come from unsigned 32-bit fields, and ticks per second is TimeScale /
		/// NumUnitsInTick, for example 60000 / 1001 ≈ 59.94.
		/// </summary>
		public long NumUnitsInTick { get; internal set; }

		public long TimeScale { get; internal set; }

		public bool PocProportionalToTimingFlag { get; internal set; }

		public long NumTicksPocDiffOneMinus1 { get; set; }

		public long NumHrdParameters { get; internal set; }

		public bool ExtensionFlag { get; internal set; }

	}
}
