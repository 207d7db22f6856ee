namespace AutoMate.Plugins.Terminal.Binders.Terminal
{
	using AutoMate.Plugins.Terminal.Constructs;

	/// <summary>
	/// Properties of the GetText activity; rows and columns are 1-based.
	/// </summary>
	public class GetTextBinder
	{
		public string SessionName { get; set; }

		public string Variable { get; set; }

		public GetTextTypes GetTextType { get; set; }

		public string Line { get; set; }

		public string BeginningRow { get; set; }

		public string EndingRow { get; set; }

		public string BeginningColumn { get; set; }

		public string EndingColumn { get; set; }
	}
}
