/*
 * Splits an Annex B byte stream into NAL units at 00 00 01 start codes. _currentOffset is a shared
 * cursor: FindStartCode moves it to the next start code, and ExtractNals cuts each NAL between two
 * such positions. When the next start code is four bytes long, its extra zero is trimmed off.
 */
using System;
using System.Collections.Generic;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
	public class H265Transform
	{
		private int _bufferSize;
		private int _currentOffset;
		/// <summary>
		/// Either 3 or 4, depending on whether a zero byte precedes the last start code found; it
		/// keeps its old value when the search reaches the end.
		/// </summary>
		private int _nextStartCodeLength;

		public H265Transform()
		{
			_nextStartCodeLength = 3;
			LengthSize = 4;
		}

		public byte LengthSize { get; set; }

		private HevcNalType FindStartCode( byte[] buffer )
		{
			while( _currentOffset < _bufferSize - 3 )
			{
				if( ( buffer[ _currentOffset + 0 ] == 0x0 ) &&
					( buffer[ _currentOffset + 1 ] == 0x0 ) &&
					( buffer[ _currentOffset + 2 ] == 0x1 ) )
				{
					// The type is bits 1 to 6 of the first header byte, so a header byte of 0x40
					// gives (0x40 >> 1) & 0x3F = 32.
					var nalType = (HevcNalType)( ( buffer[ _currentOffset + 3 ] >> 1 ) & 0x3f );

					if( _currentOffset > 0 )
						_nextStartCodeLength = buffer[ _currentOffset - 1 ] == 0 ? 4 : 3;

					return nalType;
				}

				_currentOffset++;
			}

			return HevcNalType.Unknown;
		}

		public List<H265NalUnit> ExtractNals( byte[] inputBuffer )
		{
			var nals = new List<H265NalUnit>();

			_currentOffset = 0;
			_bufferSize = inputBuffer.Length;

			// Unknown means no start code was found, so the result is an empty list.
			var currentNalType = FindStartCode( inputBuffer );

			while( _currentOffset < _bufferSize - 3 )
			{

				if ( currentNalType == HevcNalType.Unknown)
				{
					break;
				}


				if( currentNalType != HevcNalType.Unknown )
				{
					var firstStartIndex = _currentOffset;

					_currentOffset++;

					FindStartCode( inputBuffer );

					// Stopping at _bufferSize - 3 means there is no later start code, so the NAL
					// runs to the end of the buffer. Example: with codes at 0 and 10 and a zero at
					// 9, the NAL spans bytes 3 to 8, which is 6 bytes.
					if( _currentOffset == _bufferSize - 3 )
						_currentOffset += 3;
					else if( _nextStartCodeLength == 4 )
						_currentOffset--;

					firstStartIndex += 3;

					var currentNalSize = _currentOffset - firstStartIndex;

					var nalBuffer = new byte[ currentNalSize ];
					Array.Copy( inputBuffer, firstStartIndex, nalBuffer, 0, currentNalSize );

					nals.Add( new H265NalUnit( nalBuffer, currentNalType ) );

					currentNalType = FindStartCode( inputBuffer );
				}
			}

			return nals;
		}

	}
}
