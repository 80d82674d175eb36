using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Tracker;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Network;
using Soulcraft.Tracking;
using Soulcraft.UI.Scenes;

namespace Soulcraft.Helpers
{
	public static class TrackingHelper
	{
		public static int CombineLevelTypeAndLocationIdToParam1(LevelType levelType, int locationId)
		{
			// Location id keeps its low 5 bits (0 to 31); the level type sits above them.
			return (int)levelType << 5 | locationId & 31;
		}

		public static int CombineAmount(int difficultyLevel, MultiplayerMode multiplayerMode)
		{
			// Mode takes 4 bits above an 8-bit difficulty, e.g. mode 2 and difficulty 5 give 517.
			return ((int)multiplayerMode & 15) << 8 | (difficultyLevel & 255);
		}

		public static int RegisterTypeToParam1(AuthenticationLoginMode mode)
		{
			// Keeps bits 1 to 3 of the mode, shifted down to a value from 0 to 7.
			return ((byte)mode & 14) >> 1;
		}

		/// <summary>
		/// Tracks the outcome of a network operation when it failed: the client type, the command
		/// and the status code, with the server's status text.
		/// </summary>
		public static void TrackErrorData(NetworkErrorData errorData)
		{
			if (errorData != null && errorData.IsError && Tracker.Instance != null)
			{
				Tracker.Instance.TrackEvent((int)TrackingEventType.NetworkError, 0, errorData.StatusCode,
					(int)errorData.ClientType, errorData.Command, errorData.StatusText);
			}
		}
	}
}
