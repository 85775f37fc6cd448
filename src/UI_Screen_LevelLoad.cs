using UnityEngine;

/// <summary>
/// Level load: opened by level select after it sets GE_Main.pendingLevelType. On its first update,
/// once the open has completed, it starts that level; GE_Main then opens the gameplay screen.
/// </summary>
public class UI_Screen_LevelLoad : UI_Screen_Thumbdrift_Base
{
	bool _started = false;

	public override void init()
	{
		base.init();
		// Back from a race must not lead here again.
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();
		_started = false;
	}

	public override void Update()
	{
		base.Update();

		if (_started)
			return;

		_started = true;
		GE_Main.instance.startLevel(GE_Main.instance.pendingLevelType);
	}
}
