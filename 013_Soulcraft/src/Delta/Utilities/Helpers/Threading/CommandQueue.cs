/*
 * Lets any thread queue typed commands, which are later handed to a single handler on the thread
 * that calls ProcessCommands. Command carries a type value of T, and its subclasses add one or two
 * parameters, so the handler must cast to the shape it expects.
 */
using System;
using System.Collections.Concurrent;

namespace Delta.Utilities.Helpers.Threading
{
	public class Command<T>
	{
		public T Type { get; set; }

		public Command(T type)
		{
			Type = type;
		}
	}

	public class CommandOne<T, K> : Command<T>
	{
		public K Param1 { get; set; }

		public CommandOne(T type, K param1)
			: base(type)
		{
			Param1 = param1;
		}
	}

	public class CommandTwo<T, K, S> : CommandOne<T, K>
	{
		public S Param2 { get; set; }

		public CommandTwo(T type, K param1, S param2)
			: base(type, param1)
		{
			Param2 = param2;
		}
	}

	public class CommandQueue<T>
	{
		/// <summary>
		/// ConcurrentQueue lets several threads call Enqueue at the same time.
		/// </summary>
		private readonly ConcurrentQueue<Command<T>> commandQueue;
		private readonly HandleCommandDelegate<T> handleCommand;
		private readonly bool processSingleCommandOnly;

		public CommandQueue(HandleCommandDelegate<T> handleCommand)
			: this(handleCommand, false)
		{
		}

		public CommandQueue(HandleCommandDelegate<T> handleCommand, bool processSingleCommandOnly)
		{
			// Throws at construction rather than on the first ProcessCommands call.
			if (handleCommand == null)
			{
				throw new ArgumentNullException("handleCommand must not be null!");
			}

			this.handleCommand = handleCommand;
			this.processSingleCommandOnly = processSingleCommandOnly;
			commandQueue = new ConcurrentQueue<Command<T>>();
		}

		public void Enqueue(Command<T> cmd)
		{
			commandQueue.Enqueue(cmd);
		}

		public void Clear()
		{
			while (!commandQueue.IsEmpty)
			{
				Command<T> command = null;
				commandQueue.TryDequeue(out command);
			}
		}

		/// <summary>
		/// Keeps draining until the queue is empty, so commands the handler enqueues run in the
		/// same call. With processSingleCommandOnly set, it stops after one dequeue attempt.
		/// </summary>
		public void ProcessCommands()
		{
			while (!commandQueue.IsEmpty)
			{
				Command<T> command = null;

				if (commandQueue.TryDequeue(out command))
				{
					handleCommand(command);
				}
				if (processSingleCommandOnly)
				{
					break;
				}
			}
		}
	}
}
