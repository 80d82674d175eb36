using System.IO;

namespace Delta.Platforms
{
	/// <summary>
	/// Load of each CPU core from the kernel's counters in /proc/stat: the share of time each core
	/// was busy between two calls of Update.
	/// </summary>
	public class CpuUsage
	{
		private const string StatFilePath = "/proc/stat";

		/// <summary>
		/// Busy time of each core since the last Update, from 0 (idle) to 1 (fully busy).
		/// </summary>
		public readonly float[] relCpuTimes;

		private readonly long[] lastBusyTimes;
		private readonly long[] lastTotalTimes;

		public CpuUsage(int numberOfCores)
		{
			relCpuTimes = new float[numberOfCores];
			lastBusyTimes = new long[numberOfCores];
			lastTotalTimes = new long[numberOfCores];
			Update();
		}

		/// <summary>
		/// Reads the lines "cpuN user nice system idle iowait ..." of every core; idle and iowait
		/// count as not busy.
		/// </summary>
		public void Update()
		{
			foreach (string line in File.ReadAllLines(StatFilePath))
			{
				string[] parts = line.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				int core;
				if (parts.Length < 6 || !parts[0].StartsWith("cpu") || !int.TryParse(parts[0].Substring(3), out core) ||
					core >= relCpuTimes.Length)
					continue;
				long total = 0;
				for (int index = 1; index < parts.Length; index++)
					total += long.Parse(parts[index]);
				long busy = total - long.Parse(parts[4]) - long.Parse(parts[5]);
				long totalDelta = total - lastTotalTimes[core];
				relCpuTimes[core] = totalDelta > 0 ? (busy - lastBusyTimes[core]) / (float)totalDelta : 0;
				lastBusyTimes[core] = busy;
				lastTotalTimes[core] = total;
			}
		}
	}
}
