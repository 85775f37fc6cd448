/*
 * Configures the gymkhana level for the shared level base: it points the leaderboard at the
 * gymkhana best, writes the game engine's static begin and end driving settings, and fills the
 * piece pool the base class draws track segments from.
 */
using UnityEngine;

public class GE_Gymkhana : GE_BaseGameLevel
{	
	protected override void subInit()
	{
		// Levels
		this.leaderboardID = Data.leaderboard.best_gym;

		// Settings
		GE_GameEngine.speed_begin = 80;
		GE_GameEngine.grip_begin = 0.27f;
		GE_GameEngine.slowdown_begin = 0.02f;

		// These settings are static on GE_GameEngine, so they hold until another level's subInit
		// writes over them.
		GE_GameEngine.speed_end = 155;
		GE_GameEngine.grip_end = 0.325f;
		GE_GameEngine.slowdown_end = 0.03f;

		this._sunMultiplier = 1f;

		this._minTrackPiecesForCoinSpawns = 1;
		this.frontCapTransform = GE_Assets.instance.drift_frontCap;
		this._piecePool.Add(GE_Assets.instance.drift_straight);
		this._piecePool.Add(GE_Assets.instance.drift_containerDodgeA);
		this._piecePool.Add(GE_Assets.instance.drift_L90);
		this._piecePool.Add(GE_Assets.instance.drift_wideLeft);
		this._piecePool.Add(GE_Assets.instance.drift_chicaneLeft);
		this._piecePool.Add(GE_Assets.instance.drift_miniTwist);
		this._piecePool.Add(GE_Assets.instance.drift_R90);
		this._piecePool.Add(GE_Assets.instance.drift_wideRight);
		this._piecePool.Add(GE_Assets.instance.drift_megaTwist);
		this._piecePool.Add(GE_Assets.instance.drift_chicaneLeftHard);
		this._piecePool.Add(GE_Assets.instance.drift_M90Hard);
		this._piecePool.Add(GE_Assets.instance.drift_T90Hard);
		this._piecePool.Add(GE_Assets.instance.drift_MegaTwistHard);
		this._piecePool.Add(GE_Assets.instance.drift_straightLongMinigap);
		this._piecePool.Add(GE_Assets.instance.drift_frontCap);
		this._cleanupBackStep = 2;
		this._maxTrackPieces = 13;
		this._latentGripBoost = 0.025f;

		// The level's ground is built from the gymkhana ground asset.
		this._bigGround = createObj(GE_Assets.instance.bigGround_gymkhana);
	}
		
	/// <summary>
	/// Only defers to the base class build.
	/// </summary>
	public override void buildTrackSegments()
	{
		base.buildTrackSegments();
	}
}
