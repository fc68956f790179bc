/*
 * Parses H.265 video and sequence parameter sets into an H265Metrics result. NALs come from one of
 * three sources: an Annex B buffer split by H265Transform, a ready-made list, or base64 strings.
 * Each VPS or SPS payload first goes through NalToRbsp, which removes the header and
 * emulation-prevention bytes, and is then read field by field with a BitStreamReader. ParseVps and
 * ParseSps each store their reader in _reader, and the Exp-Golomb helpers and ShortTermRefPicSet
 * read from it, so those helpers only work during one of those parses.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265ParameterSet
	{
		/// <summary>
		/// Stays null when the input holds no SPS, in which case GetMetrics returns null.
		/// </summary>
		private H265Metrics _metrics;
		/// <summary>
		/// Replaced by every ParseVps or ParseSps call; the helpers read whichever reader was
		/// stored last.
		/// </summary>
		private BitStreamReader _reader;

		public H265ParameterSet( byte[] inputBuffer)
		{
			var parser = new H265Transform();
			var nals = parser.ExtractNals( inputBuffer );
			_metrics = ParseParameterSets( nals );
		}

		public H265ParameterSet(List<H265NalUnit> nals)
		{
			_metrics = ParseParameterSets( nals );
		}

		/// <summary>
		/// Null or empty strings are skipped, and invalid base64 makes Convert.FromBase64String
		/// throw FormatException.
		/// </summary>
		public H265ParameterSet( string vps, string sps, string pps )
			: this( ConvertStringParametersToNalList( vps, sps, pps ) )
		{
		}

		/// <summary>
		/// Builds the list in VPS, SPS, PPS order. The decoded bytes must start with the two-byte
		/// NAL header, because NalToRbsp skips it.
		/// </summary>
		private static List<H265NalUnit> ConvertStringParametersToNalList( string vps, string sps, string pps )
		{
			var nals = new List<H265NalUnit>();

			if (!String.IsNullOrEmpty(vps))
			{
				var inputBuffer = Convert.FromBase64String(vps);
				nals.Add(new H265NalUnit(inputBuffer, HevcNalType.VpsNut));
			}

			if (!String.IsNullOrEmpty(sps))
			{
				var inputBuffer = Convert.FromBase64String(sps);
				nals.Add(new H265NalUnit(inputBuffer, HevcNalType.SpsNut));
			}

			if (!String.IsNullOrEmpty(pps))
			{
				var inputBuffer = Convert.FromBase64String(pps);
				nals.Add(new H265NalUnit(inputBuffer, HevcNalType.PpsNut));
			}

			return nals;
		}

		/// <summary>
		/// NALs are parsed in list order, so when types repeat, the last VPS and the last SPS win;
		/// PPS and other types are ignored. Metrics are built only when an SPS was parsed, so a VPS
		/// alone leaves the result null.
		/// </summary>
		private H265Metrics ParseParameterSets(List<H265NalUnit> nals)
		{
			H265SequenceParameterSet sequenceParameterSet = null;
			H265VideoParameterSet videoParameterSet = null;

			foreach (var nal in nals)
			{
				switch (nal.NalType)
				{
					case HevcNalType.VpsNut:
						videoParameterSet = ParseVps(nal);
						break;
					case HevcNalType.SpsNut:
						sequenceParameterSet = ParseSps(nal);
						break;
				}
			}

			// Width and height are the coded luma sizes before the conformance window crop, cast
			// from long to int.
			if (sequenceParameterSet != null)
				_metrics = new H265Metrics
				{
					PixelWidth = (int) sequenceParameterSet.PicWidthInLumaSamples,
					PixelHeight = (int) sequenceParameterSet.PicHeightInLumaSamples,
					VideoParameterSet = videoParameterSet,
					SequenceParameterSet = sequenceParameterSet,
					Nals = nals
				};
			return _metrics;
		}

		/// <summary>
		/// Reads SPS fields in bitstream order. Each read starts where the previous one ended, so
		/// reordering or dropping a read shifts every later field.
		/// </summary>
		private H265SequenceParameterSet ParseSps( H265NalUnit nal )
		{
			var rbsp = NalToRbsp( nal.Payload );
			if ( rbsp == null )
				return null;

			var sps = new H265SequenceParameterSet();

			using( var mem = new MemoryStream( rbsp ) )
			{
				_reader = new BitStreamReader( mem );

				sps.VideoParameterSetId = _reader.NextBits( 4 );
				sps.MaxSubLayersMinus1 = _reader.NextBits( 3 );

				sps.TemporalIdNestingFlag = _reader.NextBit();

				ParseProfileTierLevel( _reader, sps, sps.MaxSubLayersMinus1 );

				sps.SequenceParameterSetId = DecodeExpGolomb();
				sps.ChromaFormatIdc = DecodeExpGolomb();

				// The separate colour plane flag is present only for 4:4:4 chroma, which is
				// ChromaFormatIdc 3.
				if( sps.ChromaFormatIdc == 3 )
					sps.SeparateColorFlag = _reader.NextBit();

				sps.PicWidthInLumaSamples = DecodeExpGolomb();
				sps.PicHeightInLumaSamples = DecodeExpGolomb();
				sps.ConformanceWindowFlag = _reader.NextBit();

				// Offsets are stored as coded. Under the H.265 standard they count chroma sample
				// units, so with 4:2:0 a bottom offset of 4 crops 8 luma rows, for example 1088
				// down to 1080.
				if( sps.ConformanceWindowFlag )
				{
					sps.ConformanceWindowLeftOffset = DecodeExpGolomb();
					sps.ConformanceWindowRightOffset = DecodeExpGolomb();
					sps.ConformanceWindowTopOffset = DecodeExpGolomb();
					sps.ConformanceWindowBottomOffset = DecodeExpGolomb();
				}

				sps.BitDepthLumaMinus8 = DecodeExpGolomb();
				sps.BitDepthChromaMinus8 = DecodeExpGolomb();
				sps.Log2MaxPicOrderCntLsbMinus4 = DecodeExpGolomb();

				sps.SubLayerOrderingInfoPresentFlag = _reader.NextBit();

				// When the flag is false, only the highest sub-layer is coded. With
				// MaxSubLayersMinus1 = 2 the loop runs once, for i = 2, and entries 0 and 1 stay
				// zero.
				long i = sps.SubLayerOrderingInfoPresentFlag ? 0 : sps.MaxSubLayersMinus1;
				for( ; i <= sps.MaxSubLayersMinus1; i++ )
				{
					sps.MaxDecoderPicBufferingMinus1[ (int)i ] = DecodeExpGolomb();
					sps.MaxNumReorderPics[ (int)i ] = DecodeExpGolomb();
					sps.MaxLatencyIncreasePlus1[ (int)i ] = DecodeExpGolomb();
				}

				sps.Log2MinLumaCodingBlockSizeMinus3 = DecodeExpGolomb();
				sps.Log2DiffMaxMinLumaCodingBlockSize = DecodeExpGolomb();
				sps.Log2MinTransformBlockSizeMinus2 = DecodeExpGolomb();
				sps.Log2DiffMaxMinTransformBlockSize = DecodeExpGolomb();
				sps.MaxTransformHierarchyDepthInter = DecodeExpGolomb();
				sps.MaxTransformHierarchyDepthIntra = DecodeExpGolomb();

				sps.ScalingListEnabledFlag = _reader.NextBit();
				if( sps.ScalingListEnabledFlag )
				{
					sps.ScalingListDataPresentFlag = _reader.NextBit();

					// Only explicit scaling list data throws; an enabled list without data keeps
					// parsing.
					if( sps.ScalingListDataPresentFlag )
						throw new NotSupportedException( "sps scaling list data not supported." );
				}

				sps.AmpEnabledFlag = _reader.NextBit();
				sps.SampleAdaptiveOffsetEnabledFlag = _reader.NextBit();

				sps.PcmEnabledFlag = _reader.NextBit();
				if( sps.PcmEnabledFlag )
				{
					sps.PcmSampleBitDepthLumaMinus1 = _reader.NextBits( 4 );
					sps.PcmSampleBitDepthChromaMinus1 = _reader.NextBits( 4 );
					sps.Log2MinPcmLumaCodingBlockSizeMinus3 = DecodeExpGolomb();
					sps.Log2DiffMaxMinPcmLumaCodingBlockSize = DecodeExpGolomb();
					sps.PcmLoopFilterDisabledFlag = _reader.NextBit();
				}

				sps.NumShortTermRefPicSets = DecodeExpGolomb();

				// Each iteration consumes the bits of one short-term reference picture set, in
				// index order.
				for( long stRpsIdx = 0; stRpsIdx < sps.NumShortTermRefPicSets; stRpsIdx++ )

				{
					ShortTermRefPicSet( _reader, sps, stRpsIdx );
				}
			}

			return sps;
		}

		/// <summary>
		/// Index 0 reads nothing. Any later index reads one flag bit, and when that bit is 1 it
		/// reads one more bit and one Exp-Golomb value. When the index equals
		/// NumShortTermRefPicSets, an extra Exp-Golomb value is read first.
		/// </summary>
		private void ShortTermRefPicSet(BitStreamReader bitStreamReader, H265SequenceParameterSet sps, long stRpsIdx)
		{
			if (stRpsIdx != 0)
			{
				if ( _reader.NextBit())
				{
					if (stRpsIdx == sps.NumShortTermRefPicSets)
						DecodeExpGolomb();

					_reader.NextBit();
					DecodeExpGolomb();
				}
			}
		}

		/// <summary>
		/// Reads VPS fields in bitstream order into a new H265VideoParameterSet, sharing _reader
		/// with the Exp-Golomb helpers.
		/// </summary>
		private H265VideoParameterSet ParseVps( H265NalUnit nal )
		{
			var rbsp = NalToRbsp( nal.Payload );
			if ( rbsp == null )
				return null;

			var vps = new H265VideoParameterSet();
			
			using( var mem = new MemoryStream( rbsp ) )
			{
				_reader = new BitStreamReader( mem );

				vps.VideoParameterSetId = _reader.NextBits( 4 );

				// Two flag bits that are read and discarded.
				_reader.NextBits( 2 );

				vps.MaxLayersMinus1 = _reader.NextBits( 6 );
				vps.MaxSubLayersMinus1 = _reader.NextBits( 3 );

				vps.TemporalIdNestingFlag = _reader.NextBit();

				// The 16 bits are consumed even when Precondition.IgnoreFailures is set, because
				// the argument is evaluated before the call, so the reader stays in step.
				Precondition.Evaluate( _reader.NextBits( 16 ) == 0xffff, "Excepted reserved 0xFFFF in VPS" );

				ParseProfileTierLevel( _reader, vps, vps.MaxSubLayersMinus1 );

				vps.SubLayerOrderingInfoPresentFlag = _reader.NextBit();

				long i = vps.SubLayerOrderingInfoPresentFlag ? 0 : vps.MaxSubLayersMinus1;
				for( ; i <= vps.MaxSubLayersMinus1; i++ )
				{
					vps.MaxDecoderPicBufferingMinus1[ (int)i ] = DecodeExpGolomb();
					vps.MaxNumReorderPics[ (int)i ] = DecodeExpGolomb();
					vps.MaxLatencyIncreasePlus1[ (int)i ] = DecodeExpGolomb();
				}

				vps.MaxLayerId = _reader.NextBits( 6 );
				vps.NumLayerSetsMinus1 = DecodeExpGolomb();

				// Layer set 0 is not coded, so row 0 stays all false; each coded set reads
				// MaxLayerId + 1 bits.
				for( long j = 1; j <= vps.NumLayerSetsMinus1; j++ )
				{
					for( long k = 0; k <= vps.MaxLayerId; k++ )
					{
						vps.LayerIdIncludedFlag[ (int)j ][ (int)k ] = _reader.NextBit();
					}
				}

				vps.TimingInfoPresentFlag = _reader.NextBit();
				if( vps.TimingInfoPresentFlag )
				{
					vps.NumUnitsInTick = _reader.NextBits( 32 );
					vps.TimeScale = _reader.NextBits( 32 );

					vps.PocProportionalToTimingFlag = _reader.NextBit();
					if( vps.PocProportionalToTimingFlag )
						vps.NumTicksPocDiffOneMinus1 = DecodeExpGolomb();

					vps.NumHrdParameters = DecodeExpGolomb();

					var hrdLayerSetIdx = new long[ vps.NumHrdParameters ];
					var cprmssPresentFlag = new bool[ vps.NumHrdParameters ];

					long j = 0;
					// A count of zero skips the loop and the VPS is returned. Any nonzero count
					// reads the first layer-set index and then throws NotSupportedException.
					for( ; j < vps.NumHrdParameters; j++ )
					{
						hrdLayerSetIdx[ (int)j ] = DecodeExpGolomb();

						if( j > 0 )
							cprmssPresentFlag[ (int)j ] = _reader.NextBit();

						throw new NotSupportedException( "Hrd parameters not supported." );
					}
				}
			}

			return vps;
		}

		private void ParseHrdParameters( BitStreamReader reader, H265VideoParameterSet vps, bool commonInfPresentFlag, long maxSubLayersMinus1 )
		{
		}

		/// <summary>
		/// Fills GeneralProfile first, then one profile object per sub-layer. The local profile
		/// variable is reused for the sub-layers, but GeneralProfile keeps the first object.
		/// </summary>
		private void ParseProfileTierLevel( BitStreamReader reader, H265ProfileTierBase profileTier, long maxNumSubLayersMinus1 )
		{
			{
				var profile = profileTier.GeneralProfile = new H265ProfileGeneral();

				// The general fields take 2 + 1 + 5 + 32 + 4 = 44 bits before the constraint
				// block.
				profile.ProfileSpace = reader.NextBits( 2 );
				profile.TierFlag = reader.NextBit();
				profile.ProfileIdc = reader.NextBits( 5 );

				for( long j = 0; j < 32; j++ )
					profile.ProfileCompatibilityFlag[ j ] = reader.NextBit();

				profile.ProgressiveSourceFlag = reader.NextBit();
				profile.InterlacedSourceFlag = reader.NextBit();
				profile.NonPackedConstraintFlag = reader.NextBit();
				profile.FrameOnlyConstraintFlag = reader.NextBit();

				// Profiles 4 to 7, whether by idc or by compatibility flag, carry nine constraint
				// flags plus 34 skipped bits. Every other profile must have those same 43 bits all
				// zero.
				if( ( profile.ProfileIdc == 4 || profile.ProfileCompatibilityFlag[ 4 ] ) ||
					( profile.ProfileIdc == 5 || profile.ProfileCompatibilityFlag[ 5 ] ) ||
					( profile.ProfileIdc == 6 || profile.ProfileCompatibilityFlag[ 6 ] ) ||
					( profile.ProfileIdc == 7 || profile.ProfileCompatibilityFlag[ 7 ] ) )
				{
					profile.Max12BitConstraintFlag = reader.NextBit();
					profile.Max10BitConstraintFlag = reader.NextBit();
					profile.Max8BitConstraintFlag = reader.NextBit();
					profile.Max422ChromaConstraintFlag = reader.NextBit();
					profile.Max420ChromaConstraintFlag = reader.NextBit();
					profile.MaxMonochromeConstraintFlag = reader.NextBit();
					profile.IntraConstraintFlag = reader.NextBit();
					profile.OnePictureOnlyConstraintFlag = reader.NextBit();
					profile.LowerBitrateConstraintFlag = reader.NextBit();

					reader.NextBits( 34 );
				}
				else
				{
					Precondition.Evaluate( reader.NextBits( 43 ) == 0, "Profile tier expected 44 zeros" );
				}

				// The next bit is the inbld flag for profiles 1 to 5 and is discarded for all
				// others.
				if ( !( ( ( profile.ProfileIdc >= 1 ) && ( profile.ProfileIdc <= 5 ) ) || profile.ProfileCompatibilityFlag[ 1 ] ||
					profile.ProfileCompatibilityFlag[ 2 ] ||
					profile.ProfileCompatibilityFlag[ 3 ] ||
					profile.ProfileCompatibilityFlag[ 4 ] ||
					profile.ProfileCompatibilityFlag[ 5 ] ) )
					reader.NextBit();
				else
					profile.InbldFlag = reader.NextBit();

				profile.LevelIdc = reader.NextBits( 8 );

				// Arrays are sized MaxSubLayersMinus1, one entry per sub-layer below the highest.
				// When that value is 0 they are empty and the loops below do nothing.
				profileTier.SubLayerH265Profile = new H265ProfileGeneral[ maxNumSubLayersMinus1 ];
				profileTier.SubLayerProfilePresentFlag = new bool[ maxNumSubLayersMinus1 ];
				profileTier.SubLayerLevelPresentFlag = new bool[ maxNumSubLayersMinus1 ];

				for( long i = 0; i < maxNumSubLayersMinus1; i++ )
				{
					profileTier.SubLayerProfilePresentFlag[ (int)i ] = reader.NextBit();
					profileTier.SubLayerLevelPresentFlag[ (int)i ] = reader.NextBit();
				}
				// Pads the flag pairs out to eight entries. With MaxSubLayersMinus1 = 2, it skips
				// 6 entries of 2 bits, so the 4 flag bits plus 12 padding bits make 16.
				if( maxNumSubLayersMinus1 > 0 )
				{
					for( long i = maxNumSubLayersMinus1; i < 8; i++ )
					{
						// reserved_zero_2bits[ i ]
						reader.NextBits( 2 );
					}
				}
				for( long i = 0; i < maxNumSubLayersMinus1; i++ )
				{
					// Every sub-layer gets a new object even when no fields are coded, so array
					// entries are never null.
					profileTier.SubLayerH265Profile[ (int)i ] = profile = new H265ProfileGeneral();

					if( profileTier.SubLayerProfilePresentFlag[ (int)i ] )
					{
						profile.ProfileSpace = reader.NextBits( 2 );
						profile.TierFlag = reader.NextBit();
						profile.ProfileIdc = reader.NextBits( 5 );
						for( int j = 0; j < 32; j++ )
							profile.ProfileCompatibilityFlag[ j ] = reader.NextBit();

						profile.ProgressiveSourceFlag = reader.NextBit();
						profile.InterlacedSourceFlag = reader.NextBit();
						profile.NonPackedConstraintFlag = reader.NextBit();
						profile.FrameOnlyConstraintFlag = reader.NextBit();

						// For sub-layer profiles, the 44 bits after the four source flags must all
						// be zero.
						Precondition.Evaluate( reader.NextBits( 44 ) == 0, "sub Profile tier expected 44 zeros" );
					}

					if( profileTier.SubLayerLevelPresentFlag[ (int)i ] )
						profile.LevelIdc = reader.NextBits( 8 );
				}
			}
		}

		public H265Metrics GetMetrics()
		{
			return _metrics;
		}

		/// <summary>
		/// Counts zero bits up to the first 1, which is also consumed, then reads that many bits,
		/// sets the bit above them and subtracts 1. Example: 00101 has 2 zeros and suffix 01,
		/// giving (1 | 4) - 1 = 4, while a leading 1 gives 0. Counting stops after 32 zeros.
		/// </summary>
		private long DecodeExpGolomb()
		{
			var leadingBits = 0;
			long result = 0;

			while( !_reader.NextBit() && leadingBits < 32 )
				leadingBits++;

			if( leadingBits > 0 )
			{
				result = _reader.NextBits( leadingBits );
				result = (int)result | ( 1 << leadingBits );
				result--;
			}

			return result;
		}

		/// <summary>
		/// Decodes the unsigned code k as DecodeExpGolomb does, then maps odd k to (k + 1) / 2 and
		/// even k to -k / 2. So 00100 gives k = 3 and returns 2, and 00101 gives k = 4 and returns
		/// -2.
		/// </summary>
		private long DecodeExpGolombSigned()
		{
			var leadingBits = 0;
			long result = 0;

			while( !_reader.NextBit() && leadingBits < 32 )
				leadingBits++;

			if( leadingBits > 0 )
			{
				result = _reader.NextBits( leadingBits );
				result = (int)result | ( 1 << leadingBits );
				result--;

				if( ( result % 2 ) != 0 )
					result = ( result + 1 ) / 2;
				else
					result = ( result / 2 ) * -1;
			}

			return result;
		}

		/// <summary>
		/// The returned array has the input's length, and bytes past the copied data stay zero.
		/// </summary>
		public static byte[] NalToRbsp( byte[] nal, bool skipForce2Bytes = true )
		{
			var reader = new BitStreamReader( new MemoryStream( nal, 0, nal.Length ) );
			if( skipForce2Bytes )
				reader.NextBits( 16 );

			var nalLength = nal.Length;
			var rbsp = new byte[ nal.Length ];
			var rbspIndex = 0;

			// ShowBits(24) peeks at 00 00 03 without consuming it. The two zeros are kept, i skips
			// all three bytes, and the 0x03 is read and dropped, so 00 00 03 01 becomes 00 00 01.
			// The i + 3 bound keeps the peek inside the buffer.
			for( var i = 2; i < nalLength; ++i )
				if( ( i + 3 < nalLength ) && reader.ShowBits( 24 ) == 0x3 )
				{
					rbsp[ rbspIndex++ ] = (byte)reader.NextBits( 8 );
					rbsp[ rbspIndex++ ] = (byte)reader.NextBits( 8 );
					i += 2;
					reader.NextBits( 8 );
				}
				else
				{
					rbsp[ rbspIndex++ ] = (byte)reader.NextBits( 8 );
				}

			return rbsp;
		}

		/// <summary>
		/// A 00 00 01 at index 0 returns 0. Elsewhere a match counts only when a zero byte precedes
		/// it, and the index of that zero is returned. Returns -1 when nothing matches.
		/// </summary>
		private int FindFirstStartCode( byte[] buffer, int bufferSize )
		{
			for( var i = 0; i < bufferSize - 3; i++ )
			{
				if( buffer[ i ] == 0 && buffer[ i + 1 ] == 0 && buffer[ i + 2 ] == 1 )
				{
					if( i <= 0 ) return i;
					if( buffer[ i - 1 ] == 0 ) return i - 1;
				}
			}
			return -1;
		}
	}
}
