/*
 * Creates a T from one A through a compiled constructor call. The call is built once per T and A
 * pair in the static constructor and reused by every Create.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
	public static class TypeFactory<T, A>
	{
		private static readonly Func<A, T> MethodDelegate;

		static TypeFactory()
		{
			MethodDelegate = InitializeMethodDelegate();
		}

		private static Func<A, T> InitializeMethodDelegate()
		{
			// If T has no public constructor taking exactly A, GetConstructor returns null and
			// building the expression fails. The type initializer then throws, and later uses
			// throw TypeInitializationException.
			var ctorWithParam = typeof( T ).GetConstructor( new[] { typeof( A ) } );

			var param = Expression.Parameter( typeof( A ) );
			return Expression.Lambda<Func<A, T>>( Expression.New( ctorWithParam, param ), param ).Compile();
		}

		public static T Create( A a )
		{
			return MethodDelegate( a );
		}
	}


}
