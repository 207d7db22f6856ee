namespace AutoMate.Plugins.Terminal.Core
{
	/// <summary>
	/// Error codes of the terminal activities.
	/// </summary>
	public enum TerminalErrors
	{
		Success,
		Unknown,
		GeneralNullArugment,
		ErrorEmptyParameter,
		WrongRangeNumeric,
		SessionNameAlreadyInUse,
		SessionNotFound,
		ErrorNotFound,
		ConnectFail,
		FileAlreadyExists,
		CreateLog,
		ErrorGetCursor,
		WaitTimeout
	}
}
