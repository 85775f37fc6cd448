/*
 * Configures the base level as the desert course: engine tuning, lighting strength, piece pool,
 * front cap, ground and music.
 */
using UnityEngine;
using System.Collections;				// required for using IEnumerator

public class GE_Desert : GE_BaseGameLevel
{
    protected override void subInit()
    {
        // Uses the same leaderboard entry as the city level.
        leaderboardID = Data.leaderboard.best_city;

        GE_GameEngine.speed_begin = 96;
        GE_GameEngine.grip_begin = 0.26f;
        GE_GameEngine.slowdown_begin = 0.1f;

        GE_GameEngine.speed_end = 145;
        GE_GameEngine.grip_end = 0.31f;
        GE_GameEngine.slowdown_end = 0.15f;


        _sunMultiplier = 0.75f;
        _minTrackPiecesForCoinSpawns = 1;
        // The start prefab is both the cap and a pool entry; the picker drops it only if that
        // prefab has isFrontCap set.
        frontCapTransform = GE_Assets.instance.desertTrack_start;

        _piecePool.Add(GE_Assets.instance.desertTrack_start);
        _piecePool.Add(GE_Assets.instance.desertTrack_A);
        _piecePool.Add(GE_Assets.instance.desertTrack_B);
        _piecePool.Add(GE_Assets.instance.desertTrack_C);
        _piecePool.Add(GE_Assets.instance.desertTrack_D);
        _piecePool.Add(GE_Assets.instance.desertTrack_E);
        _piecePool.Add(GE_Assets.instance.desertTrack_F);
        _piecePool.Add(GE_Assets.instance.desertTrack_G);

        // Keeps four pieces behind the nearest one, replacing the base default of 5.
        _cleanupBackStep = 4;
        _bigGround = createObj(GE_Assets.instance.bigGround_desert);
        musicID = "td_cityloop";
    }

    public override void buildTrackSegments()
    {
        base.buildTrackSegments();
    }
}
