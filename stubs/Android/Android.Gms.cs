// Stands in for the Android host: the Google Play services that the game calls; none is reachable here but Play Games, which keeps the player's achievements on this device.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Tasks
{
	/// <summary>
	/// The result of a call to Play services, already finished.
	/// </summary>
	public class Task : Java.Lang.Object
	{
		internal Task(Java.Lang.Object result, Java.Lang.Exception exception)
		{
			Result = result;
			Exception = exception;
		}

		public bool IsSuccessful { get { return Exception == null; } }

		public Java.Lang.Object Result { get; }

		public Java.Lang.Exception Exception { get; }
	}
}

namespace Android.Gms.Common.Apis
{
	public interface IGoogleApiClient : Android.Runtime.IJavaObject
	{
	}

	public abstract class GoogleApiClient : Java.Lang.Object
	{
	}

	public abstract class PendingResult : Java.Lang.Object
	{
	}
}

namespace Android.Gms.Common.Data
{
	public interface IFreezable : Android.Runtime.IJavaObject
	{
		bool IsDataValid { get; }

		Java.Lang.Object Freeze();
	}
}

namespace Android.Gms.Auth.Api.SignIn
{
	using Android.Gms.Tasks;

	public class GoogleSignInAccount : Java.Lang.Object
	{
		public string DisplayName { get; }
		public string GivenName { get; }
		public string Id { get; }
		public string IdToken { get; }
	}

	public class GoogleSignInOptions : Java.Lang.Object
	{
		public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

		public class Builder : Java.Lang.Object
		{
			public Builder(GoogleSignInOptions googleSignInOptions)
			{
			}

			public Builder RequestIdToken(string serverClientId) { return this; }

			public Builder RequestId() { return this; }

			public GoogleSignInOptions Build() { return new GoogleSignInOptions(); }
		}
	}

	/// <summary>
	/// Signs in with a Google account. No account is on this machine, so every sign-in answers
	/// "sign in required".
	/// </summary>
	public class GoogleSignInClient : Java.Lang.Object
	{
		public Intent SignInIntent { get; } = new Intent("com.google.android.gms.auth.GOOGLE_SIGN_IN");

		public Task SilentSignIn()
		{
			return GoogleSignIn.NotSignedIn();
		}
	}

	public static class GoogleSignIn
	{
		internal static Task NotSignedIn()
		{
			return new Task(null, new Java.Lang.Exception("4: SIGN_IN_REQUIRED"));
		}

		public static GoogleSignInClient GetClient(Activity activity, GoogleSignInOptions options)
		{
			return new GoogleSignInClient();
		}

		public static Task GetSignedInAccountFromIntent(Intent data)
		{
			return NotSignedIn();
		}
	}
}

namespace Android.Gms.Games
{
	using Android.Gms.Tasks;

	/// <summary>
	/// Play Games: the game services of the player signed in to Play Games on this device.
	/// </summary>
	public static class PlayGames
	{
		private static readonly AchievementsClient achievements = new AchievementsClient();
		private static readonly LeaderboardsClient leaderboards = new LeaderboardsClient();

		public static IAchievementsClient GetAchievementsClient(Activity activity)
		{
			return achievements;
		}

		public static ILeaderboardsClient GetLeaderboardsClient(Activity activity)
		{
			return leaderboards;
		}
	}

	public interface IAchievementsClient : Android.Runtime.IJavaObject
	{
		Task AchievementsIntent { get; }

		void Unlock(string id);
	}

	public interface ILeaderboardsClient : Android.Runtime.IJavaObject
	{
		Task GetLeaderboardIntent(string leaderboardId);

		void SubmitScore(string leaderboardId, long score);
	}

	/// <summary>
	/// The player's achievements. Play services keep them for the player; here they are kept
	/// while the app runs, and each unlock is shown in the log.
	/// </summary>
	public class AchievementsClient : Java.Lang.Object, IAchievementsClient
	{
		private readonly HashSet<string> unlocked = new HashSet<string>();

		internal AchievementsClient()
		{
		}

		public IReadOnlyCollection<string> Unlocked
		{
			get
			{
				lock (unlocked)
					return new List<string>(unlocked);
			}
		}

		public Task AchievementsIntent
		{
			get { return new Task(new Intent("com.google.android.gms.games.SHOW_ACHIEVEMENTS"), null); }
		}

		public void Unlock(string id)
		{
			lock (unlocked)
				if (unlocked.Add(id))
					Android.Util.Log.Info("Games", "Achievement unlocked: " + id);
		}
	}

	/// <summary>
	/// The leaderboards of the game; each submitted score is shown in the log.
	/// </summary>
	public class LeaderboardsClient : Java.Lang.Object, ILeaderboardsClient
	{
		internal LeaderboardsClient()
		{
		}

		public Task GetLeaderboardIntent(string leaderboardId)
		{
			return new Task(new Intent("com.google.android.gms.games.VIEW_LEADERBOARD"), null);
		}

		public void SubmitScore(string leaderboardId, long score)
		{
			Android.Util.Log.Info("Games", "Score submitted to " + leaderboardId + ": " + score);
		}
	}
}

namespace Android.Gms.Ads
{
	public sealed class AdSize : Java.Lang.Object
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize FullBanner = new AdSize(468, 60);

		private AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }
	}

	public class AdRequest : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/// <summary>
	/// A banner ad. No ad network is reachable here, so a request loads nothing and it shows nothing.
	/// </summary>
	public class AdView : View
	{
		public AdView(Context context)
			: base(context)
		{
		}

		public string AdUnitId { get; set; }

		public AdSize AdSize { get; set; }

		public void LoadAd(AdRequest adRequest)
		{
		}
	}
}

namespace Android.Gms.Analytics
{
	/// <summary>
	/// Sends hits to Google Analytics; no analytics service is reachable here, so it sends nothing.
	/// </summary>
	public class Tracker : Java.Lang.Object
	{
		public void Set(string key, string value) { }

		public void SetScreenName(string screenName) { }

		public void Send(IDictionary<string, string> @params) { }
	}
}

namespace Android.Gms.Analytics.Ecommerce
{
	public class Product : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		public Product SetId(string value) { Values["id"] = value; return this; }
		public Product SetName(string value) { Values["nm"] = value; return this; }
		public Product SetPrice(double value) { Values["pr"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); return this; }
		public Product SetQuantity(int value) { Values["qt"] = value.ToString(); return this; }
	}

	public class ProductAction : Java.Lang.Object
	{
		public const string ActionPurchase = "purchase";
		internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		public ProductAction(string action)
		{
			Values["pa"] = action;
		}

		private ProductAction Set(string key, string value) { Values[key] = value; return this; }

		public ProductAction SetTransactionId(string value) { return Set("ti", value); }
		public ProductAction SetTransactionAffiliation(string value) { return Set("ta", value); }
		public ProductAction SetTransactionRevenue(double value) { return Set("tr", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public ProductAction SetTransactionTax(double value) { return Set("tt", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public ProductAction SetTransactionShipping(double value) { return Set("ts", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}
}

namespace Android.Gms.Analytics.HitBuilders
{
	using Android.Gms.Analytics.Ecommerce;

	public class ScreenViewBuilder : Java.Lang.Object
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string> { { "&t", "screenview" } };
		private int products;

		public ScreenViewBuilder AddProduct(Product product)
		{
			products++;
			foreach (KeyValuePair<string, string> pair in product.Values)
				values["&pr" + products + pair.Key] = pair.Value;
			return this;
		}

		public ScreenViewBuilder SetProductAction(ProductAction action)
		{
			foreach (KeyValuePair<string, string> pair in action.Values)
				values["&" + pair.Key] = pair.Value;
			return this;
		}

		public IDictionary<string, string> Build() { return new Dictionary<string, string>(values); }
	}

	public class EventBuilder : Java.Lang.Object
	{
		private readonly Dictionary<string, string> values = new Dictionary<string, string> { { "&t", "event" } };

		public EventBuilder SetCategory(string category) { values["&ec"] = category; return this; }
		public EventBuilder SetAction(string action) { values["&ea"] = action; return this; }
		public EventBuilder SetLabel(string label) { values["&el"] = label; return this; }
		public EventBuilder SetValue(long value) { values["&ev"] = value.ToString(); return this; }

		public IDictionary<string, string> Build() { return new Dictionary<string, string>(values); }
	}
}
