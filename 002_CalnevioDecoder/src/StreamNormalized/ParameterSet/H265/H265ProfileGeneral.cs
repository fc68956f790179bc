/*
 * One profile, tier and level record as ParseProfileTierLevel reads it, either the general record
 * or one sub-layer's. Values are stored as coded, and flags the bitstream does not carry for a
 * profile stay false.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265ProfileGeneral
	{
		public H265ProfileGeneral()
		{
			// One entry per compatibility bit, indexed by profile number 0 to 31 in read order.
			ProfileCompatibilityFlag = new bool[ 32 ];
		}
		public long ProfileIdc { get; internal set; }

		public long ProfileSpace { get; internal set; }

		public bool TierFlag { get; internal set; }

		public bool[] ProfileCompatibilityFlag { get; set; }

		public bool ProgressiveSourceFlag { get; internal set; }

		public bool InterlacedSourceFlag { get; internal set; }

		public bool NonPackedConstraintFlag { get; internal set; }

		public bool FrameOnlyConstraintFlag { get; internal set; }

		public long LevelIdc { get; internal set; }

		public bool Max12BitConstraintFlag { get; set; }

		public bool Max10BitConstraintFlag { get; internal set; }

		public bool Max8BitConstraintFlag { get; internal set; }

		public bool Max422ChromaConstraintFlag { get; internal set; }

		public bool Max420ChromaConstraintFlag { get; internal set; }

		public bool MaxMonochromeConstraintFlag { get; internal set; }

		public bool IntraConstraintFlag { get; internal set; }

		public bool OnePictureOnlyConstraintFlag { get; internal set; }

		public bool LowerBitrateConstraintFlag { get; internal set; }

		/// <summary>
		/// Read only for profiles 1 to 5, by idc or compatibility flag; otherwise it stays false.
		/// </summary>
		public bool InbldFlag { get; internal set; }
	}
}
