/*
 * Pairs one NAL payload with its type. The array is kept by reference, and when it comes from
 * ExtractNals it still starts with the two-byte NAL header.
 */
namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public sealed class H265NalUnit
	{
		public H265NalUnit( byte[] payload, HevcNalType nalType )
		{
			Payload = payload;
			NalType = nalType;
		}

		public byte[] Payload { get; }

		public HevcNalType NalType { get; }
	}
}
