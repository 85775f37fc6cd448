// Screen recording is not available on this build: nothing is ever recording.
public static class MGReplaySystem
{
	public static bool IsRecording() {
		return false;
	}

	public static void StopRecording() {
	}
}
