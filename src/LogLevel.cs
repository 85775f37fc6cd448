// Compared with >=: a higher level logs more.
public enum LogLevel
{
	None,
	Critical,
	Medium,
	All
}
