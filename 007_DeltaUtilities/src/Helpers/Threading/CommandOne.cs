/*
 * Extends Command with one extra parameter of type K.
 */
namespace Delta.Utilities.Helpers.Threading
{
	public class CommandOne<T, K> : Command<T>
	{
		public K Param1 { get; set; }

		public CommandOne(T type, K param1) : base(type)
		{
			this.Param1 = param1;
		}
	}


}
