/*
 * Starts an external program and waits for it to exit. It can write lines to its standard input,
 * and it can pass each non-empty output and error line to a callback. The string overloads collect
 * those lines joined with newlines.
 */
using System;
using System.Diagnostics;

namespace Delta.Utilities.Helpers
{
	public static class ConsoleHelper
	{
		public delegate void LogDelegate(string message);

		public static string Run(string filepath, string args)
		{
			return Run(filepath, args, null, null);
		}

		public static string Run(string filepath, string args, string workingDirectory)
		{
			return Run(filepath, args, null, workingDirectory);
		}

		/// <summary>
		/// Always passes a delegate, so output is always captured; the closing check trims a final
		/// newline from the joined text.
		/// </summary>
		public static string Run(string filepath, string args, string[] inputs, string workingDirectory)
		{
			string output = "";
			LogDelegate deleg = delegate(string msg)
			{
				if (output != "")
				{
					output += "\n";
				}
				output += msg;
			};
			Run(filepath, args, inputs, workingDirectory, deleg);
			if (output.EndsWith("\n"))
			{
				output = output.Substring(0, output.Length - 1);
			}
			return output;
		}

		public static void Run(string filepath, string args, string[] inputs, string workingDirectory, LogDelegate deleg)
		{
			Process exeProcess = new Process();
			exeProcess.StartInfo.FileName = filepath;
			exeProcess.StartInfo.Arguments = args;
			exeProcess.StartInfo.CreateNoWindow = true;
			// Redirecting streams requires UseShellExecute to be false.
			if (deleg != null || inputs != null)
			{
				exeProcess.StartInfo.UseShellExecute = false;
			}
			// No separate user is given, so the program runs under the current account.
			exeProcess.StartInfo.UserName = String.Empty;
			if (!String.IsNullOrEmpty(workingDirectory))
			{
				exeProcess.StartInfo.WorkingDirectory = workingDirectory;
			}
			else
			{
				// Without a working directory, the program runs in the directory
				// FileHelper.GetDirectoryPath derives from filepath.
				exeProcess.StartInfo.WorkingDirectory = FileHelper.GetDirectoryPath(filepath);
			}
			if (deleg != null)
			{
				exeProcess.StartInfo.RedirectStandardOutput = true;
				exeProcess.StartInfo.RedirectStandardError = true;
			}
			if (inputs != null)
			{
				exeProcess.StartInfo.RedirectStandardInput = true;
			}
			if (deleg != null)
			{
				// A single handler serves stdout and stderr, so their lines arrive interleaved in
				// receive order, and empty lines are skipped.
				DataReceivedEventHandler eventHandler = delegate(object sender, DataReceivedEventArgs e)
				{
					if (!String.IsNullOrEmpty(e.Data))
					{
						deleg(e.Data);
					}
				};
				exeProcess.OutputDataReceived += eventHandler;
				exeProcess.ErrorDataReceived += eventHandler;
			}
			exeProcess.Start();
			if (inputs != null)
			{
				foreach (string input in inputs)
				{
					exeProcess.StandardInput.WriteLine(input);
				}
				// Closing stdin after the last input lets the program see end of input.
				exeProcess.StandardInput.Close();
			}
			if (deleg != null)
			{
				// Asynchronous reading may only begin after Start, and the handlers are attached
				// before it.
				exeProcess.BeginOutputReadLine();
				exeProcess.BeginErrorReadLine();
			}
			// The parameterless WaitForExit also waits for redirected asynchronous output to
			// drain, so every line has reached deleg when this returns.
			exeProcess.WaitForExit();
		}
	}
}
