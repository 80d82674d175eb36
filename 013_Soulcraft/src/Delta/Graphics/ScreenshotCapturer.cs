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
	/// <param name="num"> number of screenshot</param>
	static string ScreenshotNameBuilder(int num)
	{
		return Path.Combine(ScreenshotPath, "Screenshot " + num + ".jpg");
	}

	/// <summary>
	/// Looking for existing screenshots. Return largest number of them, or -1 if there are none.
	/// </summary>
	static int GetCurrentScreenshotNum()
	{
		// Find out how many screenshots there currently are
		int Nn1 = 0;
		int Nn2 = 0;
		int Nn3 = 0;
		int Nn4 = -1;
		// With no screenshot 0 the search ends here, and -1 makes the first file number 0.
		if (!FileHelper.Exists(ScreenshotNameBuilder(0))) {
			return -1;
		}

		// Probes one decimal digit per loop, so it relies on numbers running without gaps from 0.
		// With files 0 to 1234, 2000 is missing (digit 1), then 1300 (2), 1240 (3), 1235 (4),
		// giving 1234.
		for (Nn1 = 1; Nn1 < 10; Nn1++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder(Nn1 * 1000)))
			{
				break;
			}
		}

		// Each loop stops at the first missing value, so stepping back keeps the last digit found
		// present.
		Nn1--;
		for (Nn2 = 1; Nn2 < 10; Nn2++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((Nn1 * 1000) + (Nn2 * 100))))
			{
				break;
			}
		}

		Nn2--;
		for (Nn3 = 1; Nn3 < 10; Nn3++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((Nn1 * 1000) + (Nn2 * 100) + (Nn3 * 10))))
			{
				break;
			}
		}

		Nn3--;
		for (Nn4 = 1; Nn4 < 10; Nn4++)
		{
			if (!FileHelper.Exists(ScreenshotNameBuilder((Nn1 * 1000) + (Nn2 * 100) + (Nn3 * 10) + Nn4)))
			{
				break;
			}
		}

		Nn4--;
		return (Nn1 * 1000) + (Nn2 * 100) + (Nn3 * 10) + Nn4;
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
