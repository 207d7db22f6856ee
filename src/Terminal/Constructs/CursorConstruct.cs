namespace AutoMate.Plugins.Terminal.Constructs
{
	/// <summary>
	/// A cursor position, 1-based.
	/// </summary>
	public class CursorConstruct
	{
		public int cursorrow;
		public int cursorcol;
	}
}
