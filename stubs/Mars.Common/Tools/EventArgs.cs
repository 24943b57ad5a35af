// Stand-in for the shared library's generic event arguments carrying one Data value.
using System;

namespace Mars.Common.Tools
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs()
		{
		}

		public EventArgs(T data)
		{
			Data = data;
		}

		public T Data { get; set; }
	}
}
