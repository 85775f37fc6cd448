/*
 * Configures the ice road level for the shared level base, with its own leaderboard, static begin
 * and end driving settings, fog flattening, ground and looping music track, plus a 14-entry piece
 * pool the base class draws segments from.
 */
using UnityEngine;

public class GE_Iceroad : GE_BaseGameLevel
{
	protected override void subInit()
	{
		// Levels
		this.leaderboardID = Data.leaderboard.best_ice;

		// Settings
		GE_GameEngine.speed_begin = 60;
		// Grip runs from 0.11 to 0.18, well below the gymkhana's 0.27 to 0.325, while slowdown,
		// from 0.12 to 0.16, is several times higher.
		GE_GameEngine.grip_begin = 0.11f;
		GE_GameEngine.slowdown_begin = 0.12f;
		
		GE_GameEngine.speed_end = 90;
		GE_GameEngine.grip_end = 0.18f;
		GE_GameEngine.slowdown_end = 0.16f;

		this._sunMultiplier = 0.5f;

		this._minTrackPiecesForCoinSpawns = 1;
		this.frontCapTransform = GE_Assets.instance.ice_frontCap;
		this._piecePool.Add(GE_Assets.instance.ice_start);
		this._piecePool.Add(GE_Assets.instance.ice_straight);
		this._piecePool.Add(GE_Assets.instance.ice_straightB);
		this._piecePool.Add(GE_Assets.instance.ice_straightBhard);
		this._piecePool.Add(GE_Assets.instance.ice_straightC);
		this._piecePool.Add(GE_Assets.instance.ice_leftA);
		this._piecePool.Add(GE_Assets.instance.ice_leftB);
		this._piecePool.Add(GE_Assets.instance.ice_leftC);
		this._piecePool.Add(GE_Assets.instance.ice_leftChard);
		this._piecePool.Add(GE_Assets.instance.ice_rightA);
		this._piecePool.Add(GE_Assets.instance.ice_rightAhard);
		this._piecePool.Add(GE_Assets.instance.ice_rightB);
		this._piecePool.Add(GE_Assets.instance.ice_rightC);
		this._piecePool.Add(GE_Assets.instance.ice_rightChard);
		this._cleanupBackStep = 2;
		this._latentGripBoost = 0.13f;
		this._maxTrackPieces = 14;
		// Among these levels only the ice road sets _fogLumaFlatten.
		this._fogLumaFlatten = 0.75f;

		this._bigGround = createObj(GE_Assets.instance.bigGround_ice);

		this.musicID = "td_iceloop";
	}
		
	public override void buildTrackSegments()
	{
		base.buildTrackSegments();
	}
}
