// A leaderboard row; converts to the platform's leaderboard id.
public class DLeaderboard
{
	public string id;

	public static implicit operator string(DLeaderboard l)
	{
		return l == null ? null : l.id;
	}

	public override string ToString()
	{
		return id;
	}
}
