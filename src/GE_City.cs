/*
 * Configures the base level as the city course. subInit sets the leaderboard and the start and end
 * speed, grip and slowdown values on GE_GameEngine. It switches off the sun-driven lighting,
 * registers the city piece prefabs and front cap, and creates the city ground and music.
 * SetUnlitShader in the base also leaves this level's skydome renderers alone.
 */
using UnityEngine;
using System.Collections;				// required for using IEnumerator

public class GE_City : GE_BaseGameLevel
{
    protected override void subInit()
    {
        leaderboardID = Data.leaderboard.best_city;

        // Static fields on GE_GameEngine, so they hold whichever level last ran subInit.
        GE_GameEngine.speed_begin = 95;
        GE_GameEngine.grip_begin = 0.27f;
        GE_GameEngine.slowdown_begin = 0.05f;

        GE_GameEngine.speed_end = 145;
        GE_GameEngine.grip_end = 0.33f;
        GE_GameEngine.slowdown_end = 0.1f;
        
        // At 0 the lighting globals stay at 1, 1, 1 and 0.
        _sunMultiplier = 0.0f;
        _minTrackPiecesForCoinSpawns = 1;
        frontCapTransform = GE_Assets.instance.city_frontCap;
        _piecePool.Add(GE_Assets.instance.city_straight);
        _piecePool.Add(GE_Assets.instance.city_straightDouble);
        _piecePool.Add(GE_Assets.instance.city_overpass);
        _piecePool.Add(GE_Assets.instance.city_boomGatesA);
        _piecePool.Add(GE_Assets.instance.city_boomGatesB);
        _piecePool.Add(GE_Assets.instance.city_squareTurnLeft);
        _piecePool.Add(GE_Assets.instance.city_squareTurnRight);
        _piecePool.Add(GE_Assets.instance.city_squareTurnHugeLeft);
        _piecePool.Add(GE_Assets.instance.city_diagonalTurnLeft);
        _piecePool.Add(GE_Assets.instance.city_diagonalTurnRight);
        _piecePool.Add(GE_Assets.instance.city_diagonalTurnLeftOverpass);
        _piecePool.Add(GE_Assets.instance.city_diagonalTurnRightOverpass);
        _piecePool.Add(GE_Assets.instance.city_tunnelL);
        _piecePool.Add(GE_Assets.instance.city_tunnelR);
        _piecePool.Add(GE_Assets.instance.city_tunnelStraight);
        _piecePool.Add(GE_Assets.instance.city_straightHalfBlock);
        _piecePool.Add(GE_Assets.instance.city_straightSqueeze);
        _piecePool.Add(GE_Assets.instance.city_bigDrift);
        _piecePool.Add(GE_Assets.instance.city_bigDriftB);
        _piecePool.Add(GE_Assets.instance.city_bigDriftHard);
        _piecePool.Add(GE_Assets.instance.city_bigDriftBHard);
        // Replaces the base default of 5, which initLevel sets before calling subInit.
        _cleanupBackStep = 4;
        // Created here because initLevel sets the ground's height right after subInit.
        _bigGround = createObj(GE_Assets.instance.bigGround_city);
        musicID = "td_cityloop";
    }

    public override void buildTrackSegments()
    {
        base.buildTrackSegments();
    }
}
