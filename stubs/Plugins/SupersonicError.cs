// Stands in for the Supersonic (ironSource) ads SDK's error report.
public class SupersonicError
{
	private int _code;
	private string _description;

	public SupersonicError(int code, string description) {
		_code = code;
		_description = description;
	}

	public int getCode() {
		return _code;
	}

	public string getDescription() {
		return _description;
	}
}
