/*
 * Gradient directions, message box button layouts and possible message results.
 */
namespace Soulcraft.UI.Widgets
{
	public enum Gradient
	{
		LeftRight,
		RightLeft,
	}
	
    internal enum MessageButton
	{
		OK,
		OKCancel,
		YesNoCancel,
		YesNo,
		RetryCancel,
	}
	
	internal enum MessageResult
	{
		Invalid,
		OK,
		Cancel,
		Yes,
		No,
		Retry,
	}
}
