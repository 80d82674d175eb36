/*
 * Base command for CommandQueue, carrying only a type value of T.
 */
using System;

namespace Delta.Utilities.Helpers.Threading
{
	public class Command<T>
	{
		public T Type { get; set; }

		public Command(T type)
		{
			this.Type = type;
		}
	}


}
