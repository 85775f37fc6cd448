/*
 * Configures the tutorial level with fixed driving settings, the same at begin and end, and a
 * single turn-trainer piece in the pool.
 */
using UnityEngine;

public class GE_Tutorial : GE_BaseGameLevel
{
	protected override void subInit()
	{
		// Levels
		this.leaderboardID = Data.leaderboard.none;

		// Settings
		GE_GameEngine.speed_begin = 32;
		GE_GameEngine.grip_begin = 0.21f;
		GE_GameEngine.slowdown_begin = 0.01f;
		
		GE_GameEngine.speed_end = 32;
		GE_GameEngine.grip_end = 0.21f;
		GE_GameEngine.slowdown_end = 0.01f;

		this._sunMultiplier = 0.05f;

		this.frontCapTransform = GE_Assets.instance.tutorial_frontCap;
		this._maxTrackPieces = 8;
		this._cleanupBackStep = 3;
		this._piecePool.Add(GE_Assets.instance.tutorial_turnTrainer);

		this._bigGround = createObj(GE_Assets.instance.bigGround_forest);
	}

	protected override Transform getTrackPieceTransform()
	{
		// While the engine reports a tutorial, piece counts of 0, 1 and 2 get a straight piece;
		// after that the base class picks from the pool.
		if (GE_GameEngine.instance.isTutorial && this._trackPieces.Count <= 2)
		{
			return GE_Assets.instance.tutorial_straight;
		}
		else
		{
			return base.getTrackPieceTransform();
		}
	}

	public override void buildTrackSegments()
	{
		base.buildTrackSegments();
	}
}
