// Compared with >=: a higher level logs more.
public enum LogLevel
{
	Critical,
	Medium,
	All
}
