using System.IO;
using Delta;
using BralaVan.Dynamic.Attributes;
using BralaVan.Dynamic;
using Delta.Utilities.Helpers;

namespace Delta.Graphics;

/// <summary>
/// Makes and saves screenshots of current scene.
/// </summary>
[Require(typeof(Graphic)), Setting(SettingItems.GraphicModule, true)]
abstract class ScreenshotCapturer
{
	/// <summary>
	/// Makes screenshot of current frame and save it into file on device.
	/// </summary>
	public abstract void MakeScreenshot();

	/// <summary>
	/// Directory where screenshots are stored.
	/// </summary>
	protected static string ScreenshotPath => "Screenshots";

	private int screenshotNum;

	/// <summary>
	/// True if the screenshot directory is ready and screenshots can be made, otherwise false.
	/// </summary>
	protected static bool CapturingAllowed;

	/// <summary>
	/// Finds the current screenshot number and prepares the screenshot directory.
	/// </summary>
	public ScreenshotCapturer()
	{
		screenshotNum = GetCurrentScreenshotNum();
		try
		{
			if (!DirectoryHelper.Exists(ScreenshotPath))
			{
				DirectoryHelper.CreateDirectory(ScreenshotPath);
			}

			// This flag is static, so the most recently constructed capturer sets it for all.
			CapturingAllowed = true;
		}
		catch
		{
			CapturingAllowed = false;
		}
	}

	/// <summary>
	/// Take string and int numbers and make from them full screenshot filepath.
	/// </summary>
	/// <param name="number"> number of screenshot</param>
	static string ScreenshotNameBuilder(int number)
	{
		return Path.Combine(ScreenshotPath, "Screenshot " + number + ".jpg");
	}

	/// <summary>
	/// Looking for existing screenshots. Return largest number of them, or -1 if there are none.
	/// </summary>
	static int GetCurrentScreenshotNum()
	{
		// Find out how many screenshots there currently are
		int thousands = 0;
		int hundreds = 0;
		int tens = 0;
		int ones = -1;
		// With no screenshot 0 the search ends here, and -1 makes the first file number 0.
		if (!FileHelper.Exists(ScreenshotNameBuilder(0))) {
			return -1;
		}

		// Probes one decimal digit per loop, so it relies on numbers running without gaps from 0.
		// With files 0 to 1234, 2000 is missing (digit 1), then 1300 (2), 1240 (3), 1235 (4),
		// giving 1234.
		for (thousands = 1; thousands < 10; thousands++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder(thousands * 1000)))
			{
				break;
			}
		}

		// Each loop stops at the first missing value, so stepping back keeps the last digit found
		// present.
		thousands--;
		for (hundreds = 1; hundreds < 10; hundreds++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((thousands * 1000) + (hundreds * 100))))
			{
				break;
			}
		}

		hundreds--;
		for (tens = 1; tens < 10; tens++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((thousands * 1000) + (hundreds * 100) + (tens * 10))))
			{
				break;
			}
		}

		tens--;
		for (ones = 1; ones < 10; ones++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((thousands * 1000) + (hundreds * 100) + (tens * 10) + ones)))
			{
				break;
			}
		}

		ones--;
		return (thousands * 1000) + (hundreds * 100) + (tens * 10) + ones;
	}

	/// <summary>
	/// Get next number for new screenshot and create full filename.
	/// </summary>
	protected string GetNextFilename()
	{
		// Incrementing first moves past the highest existing number, so no file is overwritten.
		screenshotNum++;
		return ScreenshotNameBuilder(screenshotNum);
	}
}
