using System;
using System.Net;
using System.Net.Http;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Tracker
{
	/// <summary>
	/// Sends single events at once, without the queue and thread of the Tracker: the event's query
	/// string is appended to the given url and requested with GET.
	/// </summary>
	public static class SimpleTracker
	{
		private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// When set, for example to http://127.0.0.1:5080, events go to this scheme, host and port
		/// instead of the ones the url names; the path and query stay. The Tracker's events too.
		/// </summary>
		public static string TrackerAddressOverride { get; set; }

		/// <summary>
		/// True when the tracker answered OK; a failed request or any other answer gives false.
		/// </summary>
		public static bool SendData(string url, IEvent eventData)
		{
			if (eventData == null)
				return false;

			string requestUrl = url + eventData.ToPostString();
			if (!string.IsNullOrEmpty(TrackerAddressOverride))
			{
				Uri original = new Uri(requestUrl);
				requestUrl = TrackerAddressOverride.TrimEnd('/') + original.PathAndQuery;
			}

			try
			{
				using (HttpResponseMessage response = httpClient.GetAsync(requestUrl).Result)
				{
					return response.StatusCode == HttpStatusCode.OK;
				}
			}
			catch (System.Exception ex)
			{
				Log.Warning("Tracker request to " + requestUrl + " failed: " + ex.Message, false);
				return false;
			}
		}
	}
}
