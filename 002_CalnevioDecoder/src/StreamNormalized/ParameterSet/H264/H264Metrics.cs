/*
 * A plain data holder for H.264 stream metrics: picture size, crop edges, profile, level,
 * reference, macroblock and order counts, and optional timing data. The fields are public, while
 * most properties can only be set inside the assembly.
 */
using System.Text;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H264
{
	public class H264Metrics
	{
		public H264Metrics()
		{
			// TimingInformation is never null after construction, and since its constructor is
			// internal, outside code cannot create a replacement.
			TimingInformation = new H264TimingInformation();
		}

		public int CropBottom;
		public int CropLeft;
		public int CropRight;
		public int CropTop;

		public int PixelHeight;
		public int PixelWidth;

		public H264Profile Profile;

		public int Level { get; internal set; }

		public bool GapsInFrameAllowed { get; internal set; }

		public long NumberOfReferenceFrames { get; internal set; }

		public long MacroblockWidth { get; internal set; }

		public long MacroblockHeight { get; internal set; }

		public long PictureOrderCount { get; internal set; }

		public bool Cropping { get; internal set; }

		public long SequenceId { get; internal set; }

		public H264TimingInformation TimingInformation { get; internal set; }


		/// <summary>
		/// Writes three newline-ended lines, with crop values in left, top, right, bottom order.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder("");
			builder.AppendFormat("Pixel Width {0}, Pixel Height {1}\n", PixelWidth, PixelHeight );
			builder.AppendFormat("Crop {0}, {1}, {2}, {3}\n", CropLeft, CropTop, CropRight, CropBottom);
			builder.AppendFormat("Profile {0}, Level {1}\n", Profile, Level );

			return builder.ToString();
		}


		public class H264TimingInformation
		{
			internal H264TimingInformation()
			{
				// Starts as not present; the timing values stay zero unless they are set inside
				// the assembly.
				TimingInformationPresent = false;
			}

			public bool TimingInformationPresent { get; internal set; }

			public long NumUnitsInTick { get; internal set; }

			public long Timescale { get; internal set; }

			public bool FixedFramerate { get; internal set; }
		}
	}
}
