/*
 * Enumerations for the controls' border style, icon placement, custom keyboard choice and editor
 * line mode.
 */
namespace Garlarel.Forms.Enums
{
	public enum BorderStyle
	{
		Line = 0,
		Box = 1,
		Rounded = 2,
		None = 3
	}

	public enum IconHorizontalAlignment
	{
		Start = 0,
		End = 1
	}

	public enum KeyboardType
	{
		Default = 0,
		TelephoneCustom =1
	}

	public enum LineMode
	{
		Multiple = 0,
		SingleText = 1,
		SingleEmail = 2,
	}
}
