// Stands in for the tracker servers (events, devices, analytics) and the news server: takes every request on this machine, answers OK and prints it; the news request gets the news file NewsAndroid.xml beside it.
using System;
using System.IO;
using System.Net;

namespace TrackerServer
{
	internal static class Program
	{
		private const string DefaultAddress = "http://127.0.0.1:5080/";
		private const string NewsPath = "/news/NewsAndroid.xml";

		private static void Main(string[] args)
		{
			using (HttpListener listener = new HttpListener())
			{
				string address = args.Length > 0 ? args[0] : DefaultAddress;
				listener.Prefixes.Add(address);
				listener.Start();
				Console.WriteLine("Tracker stand-in on " + address + ", Ctrl+C ends it.");
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					Console.WriteLine(DateTime.UtcNow.ToString("u") + " " + context.Request.Url.PathAndQuery);
					context.Response.StatusCode = 200;
					context.Response.Close(context.Request.Url.AbsolutePath == NewsPath ? File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "NewsAndroid.xml")) : new byte[0], true);
				}
			}
		}
	}
}
