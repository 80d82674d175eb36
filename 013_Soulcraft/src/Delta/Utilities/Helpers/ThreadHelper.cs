using System;
using System.Threading;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Every thread started here is a background thread, so none of them keeps the process alive on
	/// exit.
	/// </summary>
	public static class ThreadHelper
	{
		//! Delegate without parameter
		public delegate void ThreadRunDelegate();
		//! Delegate with parameter
		public delegate void ThreadWithParameterDelegate(object param);

		//! Create and start a thread from a delegate function
		public static Thread Start(this ThreadRunDelegate threadRunCode)
		{
			Thread thread = new Thread(threadRunCode.Invoke);
			thread.IsBackground = true;

			thread.Start();
			return thread;
		}

		//! Create and start named thread from a delegate function
		public static Thread Start(string threadName, ThreadRunDelegate threadRunCode)
		{
			Thread thread = new Thread(threadRunCode.Invoke);
			thread.IsBackground = true;
			thread.Name = threadName;

			thread.Start();
			return thread;
		}

		//! Create and start a thread with a parameter from a delegate function
		public static Thread Start(this ThreadWithParameterDelegate threadRunCode, object param)
		{
			// param is handed to Thread.Start and reaches the delegate on the new thread.
			Thread thread = new Thread(threadRunCode.Invoke);
			thread.IsBackground = true;

			thread.Start(param);
			return thread;
		}
	}
}
