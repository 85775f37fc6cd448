/*
 * Configures the base level as the forest road: engine tuning, a weaker sun effect, a later start
 * for coins, the road piece pool, front cap, ground and music.
 */
using UnityEngine;
using System.Collections;				// required for using IEnumerator

public class GE_ForestRoad : GE_BaseGameLevel
{
    protected override void subInit()
    {
        leaderboardID = Data.leaderboard.best_forest;

        GE_GameEngine.speed_begin = 80;
        GE_GameEngine.grip_begin = 0.25f;
        GE_GameEngine.slowdown_begin = 0.1f;

        GE_GameEngine.speed_end = 145;
        GE_GameEngine.grip_end = 0.3f;
        GE_GameEngine.slowdown_end = 0.1f;
        

        // Sun-driven lighting runs at 30% strength.
        _sunMultiplier = 0.3f;
        // Coins need more than 2 pieces in place, so the first three pieces never get them.
        _minTrackPiecesForCoinSpawns = 2;
        frontCapTransform = GE_Assets.instance.forest_frontCap;

        _piecePool.Add(GE_Assets.instance.roadPiece_straight);
        _piecePool.Add(GE_Assets.instance.roadPiece_straightLong);
        _piecePool.Add(GE_Assets.instance.roadPiece_straightLongEasy);
        _piecePool.Add(GE_Assets.instance.roadPiece_straight_boulders);
        _piecePool.Add(GE_Assets.instance.roadPiece_straight_cow);
        _piecePool.Add(GE_Assets.instance.roadPiece_longA);
        _piecePool.Add(GE_Assets.instance.roadPiece_longB);
        _piecePool.Add(GE_Assets.instance.roadPiece_longB_flip);
        _piecePool.Add(GE_Assets.instance.roadPiece_longC);
        _piecePool.Add(GE_Assets.instance.roadPiece_m60);
        _piecePool.Add(GE_Assets.instance.roadPiece_m60Hard);
        _piecePool.Add(GE_Assets.instance.roadPiece_m60SuperHard);
        _piecePool.Add(GE_Assets.instance.roadPiece_t60);
        _piecePool.Add(GE_Assets.instance.roadPiece_t60Hard);
        _piecePool.Add(GE_Assets.instance.roadPiece_t60Superhard);

        // Keeps four pieces behind the nearest one, replacing the base default of 5.
        _cleanupBackStep = 4;
        _bigGround = createObj(GE_Assets.instance.bigGround_forest);
        musicID = "td_forestloop";
    }

    /// <summary>
    /// Adds nothing to the empty base hook.
    /// </summary>
    public override void buildTrackSegments()
    {
        base.buildTrackSegments();
    }
}
