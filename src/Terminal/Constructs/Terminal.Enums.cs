namespace AutoMate.Plugins.Terminal.Constructs
{
	public enum EmulatorType
	{
		Rebex,
		Cybele
	}

	/// <summary>
	/// Terminal emulations: 0 to 5 run on Rebex, the IBM ones on Cybele.
	/// </summary>
	public enum Emulations
	{
		ANSI,
		VT100,
		VT220,
		SCOANSI,
		Linux,
		XTerm,
		IBM3270,
		IBM5250
	}

	public enum Measures
	{
		Milliseconds,
		Seconds,
		Minutes
	}

	public enum Scopes
	{
		EntireScreen,
		CursorLine
	}

	public enum PromptWaitTypes
	{
		None,
		Before,
		After,
		BeforeAndAfter
	}

	public enum GetTextTypes
	{
		SpecificLine,
		AreaRange
	}
}
