// Stands in for the HoneyTracks analytics SDK: each call is sent, as it was given, to the tracker address, which points at this machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HoneyTracks
{
	/// <summary>
	/// Amounts paid, by currency name.
	/// </summary>
	public class GameCurrency : Dictionary<string, string>
	{
	}

	public class Item
	{
		public Item(string id, string name, string category)
		{
			Id = id;
			Name = name;
			Category = category;
		}

		public string Id { get; }
		public string Name { get; }
		public string Category { get; }
	}

	public class Tracking
	{
		private static readonly Tracking instance = new Tracking();
		private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// Where the calls go; each becomes a GET request with the call's name and values as query.
		/// </summary>
		public static string TrackerUrl { get; set; } = "http://127.0.0.1:5080/honeytracks?";

		public static Tracking GetInstance()
		{
			return instance;
		}

		public void TrackLogin()
		{
			Send("Login");
		}

		public void TrackSignup()
		{
			Send("Signup");
		}

		public void TrackFeatureUsage(string feature, string subFeature, string value, int count)
		{
			Send("FeatureUsage", "feature", feature, "subfeature", subFeature, "value", value, "count", count.ToString());
		}

		public void TrackVirtualGoodsItemPurchase(string category, Item item, long price, GameCurrency currency, int count, bool free)
		{
			Send("ItemPurchase", Join(currency, "category", category, "itemid", item.Id, "itemname", item.Name,
				"itemcategory", item.Category, "price", price.ToString(), "count", count.ToString(), "free", free.ToString()));
		}

		public void TrackVirtualGoodsFeaturePurchase(string feature, string subFeature, long price, GameCurrency currency, int count, bool free)
		{
			Send("FeaturePurchase", Join(currency, "feature", feature, "subfeature", subFeature, "price", price.ToString(),
				"count", count.ToString(), "free", free.ToString()));
		}

		public void TrackVirtualGoodsFeaturePurchase(string feature, string subFeature, long price, int count, bool free)
		{
			TrackVirtualGoodsFeaturePurchase(feature, subFeature, price, new GameCurrency(), count, free);
		}

		private static string[] Join(GameCurrency currency, params string[] pairs)
		{
			List<string> all = new List<string>(pairs);
			foreach (KeyValuePair<string, string> amount in currency)
			{
				all.Add("currency." + amount.Key);
				all.Add(amount.Value);
			}
			return all.ToArray();
		}

		/// <summary>
		/// The query string of a call: its name, then the values by key, escaped.
		/// </summary>
		private static string FormatQuery(string call, params string[] pairs)
		{
			StringBuilder query = new StringBuilder("call=" + Uri.EscapeDataString(call));
			for (int i = 0; i + 1 < pairs.Length; i += 2)
			{
				query.Append("&" + Uri.EscapeDataString(pairs[i]) + "=" + Uri.EscapeDataString(pairs[i + 1] ?? ""));
			}
			return query.ToString();
		}

		private static void Send(string call, params string[] pairs)
		{
			string url = TrackerUrl + FormatQuery(call, pairs);
			Task.Run(async () =>
			{
				try
				{
					(await httpClient.GetAsync(url)).Dispose();
				}
				catch (Exception)
				{
				}
			});
		}
	}
}
