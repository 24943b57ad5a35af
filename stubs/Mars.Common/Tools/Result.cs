// Stand-in for the shared library's Result<T>: either a value (Ok) or the exception that replaced it.
using System;

namespace Mars.Common.Tools
{
	public struct Result<T>
	{
		private readonly T ok;
		private readonly Exception error;

		public Result(T ok)
		{
			this.ok = ok;
			error = null;
		}

		public Result(Exception error)
		{
			if (error == null)
				throw new ArgumentNullException("error");
			ok = default(T);
			this.error = error;
		}

		public bool IsError { get { return error != null; } }

		public Exception Error { get { return error; } }

		/// <summary>
		/// Throws the stored exception, wrapped, when the result is an error.
		/// </summary>
		public T Ok
		{
			get
			{
				if (error != null)
					throw new InvalidOperationException("Result holds an error", error);
				return ok;
			}
		}

		public static implicit operator Result<T>(T ok)
		{
			return new Result<T>(ok);
		}

		public static implicit operator Result<T>(Exception error)
		{
			return new Result<T>(error);
		}
	}
}
