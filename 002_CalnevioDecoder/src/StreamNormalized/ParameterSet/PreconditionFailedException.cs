/*
 * The default exception type that Precondition.Evaluate raises when no type is given.
 */
using System;


namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
	public class PreconditionFailedException : Exception
	{
		public PreconditionFailedException()
		{
		}

		public PreconditionFailedException( string message ) : base( message )
		{
		}
	}
}
