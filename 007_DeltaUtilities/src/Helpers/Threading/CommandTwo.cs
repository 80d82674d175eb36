/*
 * Adds a second parameter of type S to CommandOne's type and first parameter.
 */
namespace Delta.Utilities.Helpers.Threading
{
	public class CommandTwo<T, K, S> : CommandOne<T, K>
	{
		public S Param2 { get; set; }

		public CommandTwo(T type, K param1, S param2) : base(type, param1)
		{
			this.Param2 = param2;
		}
	}


}
