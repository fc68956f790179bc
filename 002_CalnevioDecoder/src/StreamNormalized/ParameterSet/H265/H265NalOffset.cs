/*
 * A long offset paired with an int count; only code in this assembly can create it or change it.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public sealed class H265NalOffset
	{
		internal H265NalOffset( long offset, int count )
		{
			Offset = offset;
			Count = count;
		}

		public long Offset { get; internal set; }
		public int Count { get; internal set; }
	}
}
