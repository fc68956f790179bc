/*
 * The shared base of the VPS and SPS, holding the general profile and the per-sub-layer data that
 * ParseProfileTierLevel fills. The sub-layer arrays are null until it runs.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265ProfileTierBase
	{
		public H265ProfileTierBase()
		{
			GeneralProfile = new H265ProfileGeneral();
		}
		public H265ProfileGeneral GeneralProfile { get; set; }
		public H265ProfileGeneral[] SubLayerH265Profile { get; set; }
		public bool[] SubLayerProfilePresentFlag { get; set; }
		public bool[] SubLayerLevelPresentFlag { get; set; }
	}
}
