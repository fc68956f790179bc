namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	/// <summary>
	/// H.265 nal_unit_type. Unknown lies outside 0..63 so that no real unit reads as Unknown.
	/// </summary>
	public enum HevcNalType
	{
		Unknown = -1,
		VpsNut = 32,
		SpsNut = 33,
		PpsNut = 34
	}
}
