namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H264
{
	/// <summary>
	/// H.264 profile_idc
	/// </summary>
	public enum H264Profile
	{
		Unknown = 0,
		Baseline = 66,
		Main = 77,
		Extended = 88,
		High = 100,
		High10 = 110,
		High422 = 122,
		High444 = 244
	}
}
