namespace Infragistics.WebUI.WebDropDown
{
	public enum DropDownAlignment
	{
		Left, Center, Right
	}

	public enum PanelLayout
	{
		Auto
	}

	/// <summary>
	/// Sent to the client script by name.
	/// </summary>
	public enum ExpandEffectType
	{
		NotSet
	}

	public enum StyleType
	{
		Default, Hover
	}
}
