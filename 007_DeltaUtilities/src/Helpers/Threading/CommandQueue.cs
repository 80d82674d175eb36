/*
 * Buffers commands in a concurrent queue so any thread can enqueue, then passes them in FIFO order
 * to the callback given at construction when ProcessCommands runs. Handling happens on the thread
 * calling ProcessCommands. With processSingleCommandOnly set, each call handles at most one
 * command.
 */
using System;
using System.Collections.Concurrent;

namespace Delta.Utilities.Helpers.Threading
{
	public class CommandQueue<T>
	{
		public CommandQueue(HandleCommandDelegate<T> handleCommand) : this(handleCommand, false)
		{
		}

		public CommandQueue(HandleCommandDelegate<T> handleCommand, bool processSingleCommandOnly)
		{
			// Rejecting null here means ProcessCommands can invoke the callback without a check.
			if (handleCommand == null)
			{
				throw new ArgumentNullException("handleCommand must not be null!");
			}
			this.handleCommand = handleCommand;
			this.processSingleCommandOnly = processSingleCommandOnly;
            this.commandQueue = new ConcurrentQueue<Command<T>>();
		}

		public void Enqueue(Command<T> cmd)
		{
			this.commandQueue.Enqueue(cmd);
		}

		public void Clear()
		{
			while (!this.commandQueue.IsEmpty)
			{
				Command<T> cmd = null;
				this.commandQueue.TryDequeue(out cmd);
			}
		}

		public void ProcessCommands()
		{
			while (!this.commandQueue.IsEmpty)
			{
				Command<T> cmd;
				if (this.commandQueue.TryDequeue(out cmd))
				{
					this.handleCommand(cmd);
				}
				// This runs even when TryDequeue failed, so in single mode such a call returns
				// having handled nothing.
				if (this.processSingleCommandOnly)
				{
					return;
				}
			}
		}

        private ConcurrentQueue<Command<T>> commandQueue;

        private HandleCommandDelegate<T> handleCommand;

        private readonly bool processSingleCommandOnly;
	}
}
