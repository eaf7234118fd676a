namespace BMCommon
{
	/// <summary>Where an outline's line lies against the edge it follows.</summary>
	public enum LineOffset
	{
		Centered,
		Inside,
		Outside
	}
}
