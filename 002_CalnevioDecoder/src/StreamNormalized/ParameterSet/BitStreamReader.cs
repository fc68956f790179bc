/*
 * Reads a byte stream as bit fields, most significant bit first. Bytes are pulled one at a time
 * into the 64-bit _buffer, and _pointer counts the unread bits at its low end. NextBits takes n
 * bits and ShowBits only peeks at them. Both refill on demand and throw EndOfStreamException if
 * the stream ends in the middle of a field.
 */
using System.IO;


namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
	public sealed class BitStreamReader
	{

		private readonly Stream _inputStream;
		/// <summary>
		/// Entry i, for i from 1 to 64, has the low i bits set; it trims a shifted _buffer down to
		/// an i-bit value.
		/// </summary>
		private readonly ulong[] _maskLookUp;
		private ulong _buffer;
		/// <summary>
		/// Older bits shift out of the top of _buffer, so this unread count must stay within 64.
		/// </summary>
		private sbyte _pointer;

		public BitStreamReader( Stream inputStream )
		{
			_inputStream = inputStream;

			ulong mask = 0xFFFFFFFFFFFFFFFF;
			_maskLookUp = new ulong[ 65 ];
			for( int i = 0; i <= 64; i++ )
				_maskLookUp[ i ] = mask >> ( 64 - i );
		}

		/// <summary>
		/// Counts only bytes the stream has not yet delivered; bits already pulled into _buffer are
		/// not included.
		/// </summary>
		public long DataLength
		{
			get
			{
				lock( _inputStream )
				{
					return ( _inputStream.Length - _inputStream.Position );
				}
			}

		}

		/// <summary>
		/// This is the stream's byte position, which runs ahead of the bit position by the buffered
		/// bytes. Setting it leaves _buffer and _pointer unchanged.
		/// </summary>
		public long Position
		{
			get
			{
				return ( _inputStream.Position );
			}
			set
			{
				_inputStream.Position = value;
			}
		}

		public bool NextBit()
		{
			return ( NextBits( 1 ) == 1 );
		}

		/// <summary>
		/// Example: _buffer holds 0xB4 (10110100) and _pointer is 8. NextBits(3) drops _pointer to
		/// 5 and returns (0xB4 &gt;&gt; 5) &amp; 7 = 5, which leaves 10100 unread.
		/// </summary>
		public long NextBits( int n )
		{
			while( ( _pointer - n ) < 0 )
				read_byte();

			return (long)( ( _buffer >> ( _pointer -= (sbyte)n ) ) & _maskLookUp[ n ] );
		}

		internal long ShowBits( int n )
		{
			while( ( _pointer - n ) < 0 )
				read_byte();

			return (long)( ( _buffer >> ( _pointer - n ) ) & _maskLookUp[ n ] );
		}

		private void UnGetBits( int n )
		{
			_pointer += (sbyte)n;

		}

		private void read_byte()
		{
			long n = _inputStream.ReadByte();

			if( n == -1 )
				throw new EndOfStreamException();

			_buffer = ( _buffer << 8 ) + (ulong)( n & 0xFF );
			_pointer += 8;
		}

		private void SkipBits( int n )
		{
			while( ( _pointer - n ) < 0 )
				read_byte();
			_pointer -= (sbyte)n;
		}

		private void SkipBit()
		{
			while( _pointer <= 0 )
				read_byte();
			_pointer--;
		}

		private bool IsByteAligned()
		{
			return ( ( _pointer % 8 ) == 0 );
		}

		private void DoByteAlign()
		{
			SkipBits( _pointer % 8 );
		}

		/// <summary>
		/// Whole bytes still buffered are handed out first, and the rest of the n bytes come
		/// straight from the stream.
		/// </summary>
		public byte[] GetBuffer( int n )
		{
			Precondition.Evaluate(n > 0, "Cannot read a buffer of negative size.");
			Precondition.Evaluate(IsByteAligned(), "GetBuffer can only be called on byte aligned bitstream.");

			var buffer = new byte[n];

			int i = 0;

			while( _pointer != 0 )
			{
				buffer[ i++ ] = (byte)ShowBits( 8 );
				_pointer -= 8;
			}

			_inputStream.Read( buffer, i, n - i );

			return ( buffer );
		}

		public byte[] GetBuffer( long n )
		{
			return ( GetBuffer( (int)n ) );
		}
	}
}
