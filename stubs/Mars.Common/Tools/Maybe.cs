// Stand-in for the shared library's optional value: Maybe<T> holds one value or nothing.
using System;
using System.Collections.Generic;

namespace Mars.Common.Tools
{
	/// <summary>
	/// A value that may be absent. A null reference converts to an empty Maybe.
	/// </summary>
	public struct Maybe<T> : IEquatable<Maybe<T>>
	{
		public static readonly Maybe<T> Nothing = new Maybe<T>();

		private readonly T value;
		private readonly bool hasValue;

		public Maybe(T value)
		{
			this.value = value;
			hasValue = value != null;
		}

		public bool HasValue { get { return hasValue; } }

		public bool IsNothing { get { return !hasValue; } }

		/// <summary>
		/// Throws InvalidOperationException when empty.
		/// </summary>
		public T Value
		{
			get
			{
				if (!hasValue)
					throw new InvalidOperationException("Maybe has no value");
				return value;
			}
		}

		/// <summary>
		/// Runs the action on the value, if any, and returns this same Maybe.
		/// </summary>
		public Maybe<T> Do(Action<T> action)
		{
			if (hasValue)
				action(value);
			return this;
		}

		/// <summary>
		/// Converts the value, if any; an empty Maybe stays empty.
		/// </summary>
		public Maybe<TResult> Map<TResult>(Func<T, TResult> func)
		{
			return hasValue ? new Maybe<TResult>(func(value)) : Maybe<TResult>.Nothing;
		}

		public static implicit operator Maybe<T>(T value)
		{
			return new Maybe<T>(value);
		}

		public static implicit operator Maybe<T>(Maybe.NothingValue nothing)
		{
			return Nothing;
		}

		public bool Equals(Maybe<T> other)
		{
			if (hasValue != other.hasValue)
				return false;
			return !hasValue || EqualityComparer<T>.Default.Equals(value, other.value);
		}

		public override bool Equals(object obj)
		{
			return obj is Maybe<T> && Equals((Maybe<T>) obj);
		}

		public override int GetHashCode()
		{
			return hasValue ? EqualityComparer<T>.Default.GetHashCode(value) : 0;
		}

		public static bool operator ==(Maybe<T> left, Maybe<T> right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Maybe<T> left, Maybe<T> right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return hasValue ? Convert.ToString(value) : "Nothing";
		}
	}

	public static class Maybe
	{
		/// <summary>
		/// Marker that converts to an empty Maybe of any type.
		/// </summary>
		public struct NothingValue
		{
		}

		public static readonly NothingValue Nothing = new NothingValue();

		public static Maybe<T> ToMaybe<T>(this T value)
		{
			return new Maybe<T>(value);
		}
	}
}
