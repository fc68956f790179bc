/*
 * Checks a condition and reports a failure in one of two ways: it throws, or, when a
 * ContractPreconditionFailed handler is attached, it passes the exception to the handler and
 * carries on. Setting IgnoreFailures skips every check, but callers still evaluate the condition
 * argument.
 */
using System;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
	public static class Precondition
	{
		public delegate void ContractPreconditionFailedHandler( Exception exception );

		public static event ContractPreconditionFailedHandler ContractPreconditionFailed;

		static Precondition()
		{
			IgnoreFailures = false;
		}

		public static bool IgnoreFailures
		{ get; set; }

		public static void Evaluate( bool condition, string message )
		{
			Evaluate<PreconditionFailedException>( condition, message );
		}

		public static void Evaluate<T>( bool condition, string message = "" ) where T : Exception
		{
			if ( IgnoreFailures )
				return;

			if ( !condition ) 
				FailedCondition<T>( message );
		}

		/// <summary>
		/// The exception is built through TypeFactory, so T needs a public constructor that takes
		/// one string.
		/// </summary>
		private static void FailedCondition<T>( string message ) where T : Exception
		{
			var exception = TypeFactory<T, string>.Create( message );

			if ( ContractPreconditionFailed == null )
				throw exception;

			ContractPreconditionFailed( exception );
		}

	}
}
