/*
 * Builds an endless track from prefab pieces, joining each new piece's rear exit to the forward
 * exit of the piece before it, and keeps that track alive as the car drives. initLevel resets the
 * defaults, then calls the subclass's subInit, which fills _piecePool and sets the ground, front
 * cap and tuning fields. It then lays the first pieces and places the front cap behind them. Each
 * Update finds the piece nearest the car and destroys pieces too far behind it. It then adds one
 * piece when the progression total is under _maxTrackPieces, credits driven distance and pushes
 * sun-based lighting values to global shader properties. SetUnlitShader swaps materials to cheaper
 * clones cached in dictMaterials, and destruct releases those clones.
 */
using UnityEngine;
using System.Collections;				// required for using IEnumerator
using System.Collections.Generic;	// required for using Lists

public class GE_BaseGameLevel : MGCoreSystem
{
    /// <summary>
    /// Default music key; each subclass shown overwrites it in subInit.
    /// </summary>
    public string musicID = "td_gameloop";
    public DLeaderboard leaderboardID;
    /// <summary>
    /// Prefabs the piece picker draws from; subInit fills it, and initLevel clears it first so
    /// repeated calls do not add duplicates.
    /// </summary>
    protected List<Transform> _piecePool = new List<Transform>();
    /// <summary>
    /// Sum of progressionValue over live pieces, so the length limit in _maxTrackPieces counts
    /// progression units, not pieces; Update rebuilds it from scratch each frame.
    /// </summary>
    protected int _trackPieceProgressionValueTotal = 0;
    protected GE_TrackPiece _closestTrackPiece = null;

    /// <summary>
    /// Coins need _trackPieces.Count to be greater than this, so with 1 the first two pieces never
    /// get coins.
    /// </summary>
    protected int _minTrackPiecesForCoinSpawns = 1;
    protected int _maxTrackPieces = 0;
    /// <summary>
    /// How many pieces behind the one nearest the car are kept; initLevel sets 5 before subInit so
    /// subclasses can override it.
    /// </summary>
    protected int _cleanupBackStep = 0;
    protected List<GE_TrackPiece> _trackPieces = new List<GE_TrackPiece>();
    /// <summary>
    /// Scales every term of the lighting math in Update; at 0 all four shader globals become
    /// constants.
    /// </summary>
    protected float _sunMultiplier = 1;
    /// <summary>
    /// Eased toward the current sun value by 0.003 per frame, giving a slow auto-exposure.
    /// </summary>
    protected float _cameraExposure = 0.95f;
    public MGBaseObject _bigGround;
    /// <summary>
    /// Applied as the y scale of every transform under a piece's barriers.
    /// </summary>
    protected float barrierHeight = 1f;

    /// <summary>
    /// True when the previous piece got coins; the next piece must then also pass a 76% roll
    /// (Random.value &gt; 0.24).
    /// </summary>
    private bool _didSpawnCoins = false;
    /// <summary>
    /// Stays 0 here; it is only read through latentGripBoost.
    /// </summary>
    protected float _latentGripBoost = 0; //passive grip increase

    /// <summary>
    /// Seconds the car may stay at or behind _furthestZ before distance stops being credited.
    /// </summary>
    protected float _donutHackBufferThreshhold = 7.5f;
    private Vector3 _lastRecordedCarPosition = Vector3.zero;

    /// <summary>
    /// Added to the coin roll: reset to 0 on a spawn and raised by 0.1 on each miss, so coins grow
    /// likelier the longer none appear.
    /// </summary>
    private float _chanceIncrease = 0;

    /// <summary>
    /// Must run after the subclass exists, since subInit supplies the pool, ground and front cap
    /// used below.
    /// </summary>
    public void initLevel()
    {
        _furthestZ = 0;
        _maxTrackPieces = 10;
        // Defaults are set before subInit so that subclass values replace them.
        _cleanupBackStep = 5;

        _piecePool.Clear();

        _chanceIncrease = 0.5f;

        // Runs before the ground and track steps because it creates _bigGround and fills
        // _piecePool, both used right after.
        subInit();

        _bigGround.y = -0.025f;
        SetUnlitShader(_bigGround, true);

        // Stops early once the progression total exceeds _maxTrackPieces, so fewer than 10 pieces
        // may be built.
        addTrackPieces(10);
        // Comes after the track is built because the cap aligns to _trackPieces[0].
        placeFrontCap();
    }

    /// <summary>
    /// Runs only the subclass setup: the pool is not cleared and no track or cap is built.
    /// </summary>
    public void demoInit()
    {
        subInit();
    }

    protected virtual void subInit() { }

    public float latentGripBoost { get { return _latentGripBoost; } }

    protected Transform frontCapTransform = null;
    private GE_TrackPiece _frontCap = null;
    protected float _furthestZ = 0;
    protected float _donutHackBuffer = 0;
    protected float _fogLumaFlatten = 0f;

    /// <summary>
    /// Newest piece, the one the next piece attaches to, or null while the track is empty.
    /// </summary>
    public GE_TrackPiece lastTrackPiece { 
        get { if (_trackPieces.Count > 0) { return _trackPieces[_trackPieces.Count - 1]; } else { return null; } } 
    }

    public GE_TrackPiece closestTrackPiece
    {
        get { return _closestTrackPiece; }
    }

    private GE_DistanceAnchorNode _nearestDistanceAnchor = null;

    /// <summary>
    /// Picks the next prefab by drawing at random from a copy of the pool, for up to 100 tries. A
    /// draw is removed from the copy if the last piece forbids it, if it would repeat a piece
    /// flagged forceDifferentSubsequentPiece, if it is a front cap, or if it is not a start piece
    /// within the first two slots. A draw that is only too hard stays in the copy and can be drawn
    /// again. It is accepted when difficultyRating &lt;= floor(zProgress * 0.0035 + 1); at
    /// zProgress 500 that is floor(2.75) = 2.
    /// </summary>
    protected virtual Transform getTrackPieceTransform()
    {
        Transform selectedTP = null;

        List<Transform> trackPiecePool = new List<Transform>();
        trackPiecePool.AddRange(_piecePool);

        float _currentSessionDifficulty = zProgress * 0.0035f;

        for(int a = 0; a < 100; a++)
        {
            // At try 98 the error is logged but the loop still runs out; after 100 tries the last
            // draw is returned even if it failed the checks.
            if (a == 98) { Debug.LogError("### problem selecting valid trackpiece type > _currentSessionDifficulty: " + _currentSessionDifficulty); }

            if (trackPiecePool.Count > 0)
            {
                selectedTP = trackPiecePool.getRandomElementFromList(false);
            }
            else
            {
                // Fallback when every candidate has been removed; needs a non-empty _piecePool.
                selectedTP = _piecePool[0];
                Debug.LogError("### problem selecting valid trackpiece type > _currentSessionDifficulty: " + _currentSessionDifficulty);
                break;
            }

            if (lastTrackPiece != null && lastTrackPiece.subsequentInvalidList.Contains(selectedTP))
            {
                trackPiecePool.Remove(selectedTP);
            }
            else if (lastTrackPiece != null && lastTrackPiece.forceDifferentSubsequentPiece && lastTrackPiece.name == selectedTP.name && trackPiecePool.Count > 1 && _trackPieces.Count > 1)
            {
                trackPiecePool.Remove(selectedTP);
            }
            else
            {
                GE_TrackPiece selectedTP_comp = selectedTP.GetComponent<GE_TrackPiece>();

                if(selectedTP_comp.isFrontCap == true)
                {
                    trackPiecePool.Remove(selectedTP);
                    continue;
                }

                // The first two pieces must be allowed as start pieces.
                if (_trackPieces.Count < 2 && selectedTP_comp.canBeStartPiece == false)
                {
                    trackPiecePool.Remove(selectedTP);
                    continue;
                }

                // Ratings up to the floor of difficulty + 1 pass, so rating 1 pieces are allowed
                // from z = 0.
                if (selectedTP_comp != null && selectedTP_comp.difficultyRating <= (int)Mathf.Floor(_currentSessionDifficulty + 1))
                {
                    break;
                }
            }
        }

        return selectedTP;
    }

    /// <summary>
    /// Returns a random pool entry with none of the filtering getTrackPieceTransform applies.
    /// </summary>
    private Transform getStraightTrackPieceTransform()
    {
        Transform selectedTP;

        List<Transform> trackPiecePool = new List<Transform>();
        trackPiecePool.AddRange(_piecePool);

        selectedTP = trackPiecePool.getRandomElementFromList(false);

        return selectedTP;
    }

    /// <summary>
    /// z of the newest piece's forward exit; it drives difficulty and is only updated when a piece
    /// attaches to an earlier one.
    /// </summary>
    private float zProgress = 0;

    /// <summary>
    /// Destroys only the cloned materials; the dictionary keys are the shared originals and are
    /// left alone.
    /// </summary>
    public override void destruct()
    {
        base.destruct();

        //internal texture clone cleanup
        if(dictMaterials != null)
        {
            foreach(KeyValuePair<Material,Material> pair in dictMaterials)
            {
                Destroy(pair.Value);
            }
        }
    }

    /// <summary>
    /// Builds up to num pieces. Each one is chosen, spawned at scale 1.75 and given its shader swap
    /// and distance anchors. It then gets random trees, decals and props, its position, optional
    /// coins and generated side barriers, and is appended to _trackPieces last. The limit is
    /// checked before each piece, so the total can pass _maxTrackPieces by the last piece's value:
    /// with max 10 and total 10 one more piece is still added.
    /// </summary>
    private void addTrackPieces(int num = 10)
    {
        Debug.Log("add track");

        for(int a = 0; a < num; a++)
        {
            if (_trackPieceProgressionValueTotal > _maxTrackPieces) { return; }

            Transform newTrackPieceTrans = getTrackPieceTransform();
            GE_TrackPiece newTrackPiece = createObj<GE_TrackPiece>(newTrackPieceTrans);
            newTrackPiece.s = 1.75f;

            SetUnlitShader(newTrackPiece, true);

            // Pieces without a node container get an empty one so the checks below can run.
            if (newTrackPiece.distanceNodes == null)
            {
                GameObject node = new GameObject("distanceNodes");
                node.transform.parent = newTrackPiece.transform;
                node.transform.localPosition = Vector3.zero;
                newTrackPiece.distanceNodes = node.transform;
            }

            // An empty container yields a single anchor at the rear exit; otherwise every child
            // becomes an anchor, gaining the component if it lacks one.
            if (newTrackPiece.distanceNodes.childCount == 0)
            {
                GE_DistanceAnchorNode distNode = createObj<GE_DistanceAnchorNode>("distanceNode");
                distNode.transform.position = newTrackPiece.rearExit.transform.position;
                distNode.transform.parent = newTrackPiece.transform;
                newTrackPiece.distanceNodeList.Add(distNode);
            }
            else
            {
                foreach(Transform dist in newTrackPiece.distanceNodes)
                {
                    GE_DistanceAnchorNode dNode = dist.GetComponent<GE_DistanceAnchorNode>();
                    if (dNode != null)
                    {
                        newTrackPiece.distanceNodeList.Add(dNode);
                    }
                    else
                    {
                        GE_DistanceAnchorNode dNode2 = dist.gameObject.AddComponent<GE_DistanceAnchorNode>();
                        newTrackPiece.distanceNodeList.Add(dNode2);
                    }
                }
            }

            if (newTrackPiece.distanceNodeList.Count > 0)
            {
                // Only seeds the anchor; Update reassigns it each frame.
                if(_nearestDistanceAnchor == null)
                {
                    _nearestDistanceAnchor = newTrackPiece.distanceNodeList[0];
                }
            }
            else
            {
                Debug.LogError("### trackpiece has bad distance nodes > "+newTrackPieceTrans.name);
            }

            //update progression value
            _trackPieceProgressionValueTotal += newTrackPiece.progressionValue;

            //randomize tree scale
            foreach (Transform child in newTrackPiece.transform)
            {
                if (child.gameObject.name == "tree")
                {
                    // Uniform scale from 0.5 to 2.5, since Random.value is in [0, 1].
                    child.localScale = Vector3.one * 0.5f + Vector3.one * UnityEngine.Random.value * 2f;
                }
            }

            //set position for new piece based on the exits of the last track piece
            if (_trackPieces.Count > 0)
            {
                GE_TrackPiece lastTrackPiece = _trackPieces[_trackPieces.Count - 1];

                // Moves the piece so its rear exit lands on the previous forward exit, using the
                // rear exit's world position as its offset from the piece origin; the very first
                // piece keeps its spawn position.
                newTrackPiece.transform.position = lastTrackPiece.forwardExit.transform.position - newTrackPiece.rearExit.transform.position;

                zProgress = newTrackPiece.forwardExit.transform.position.z;
            }

            //adjust height
            if (newTrackPiece.barriers != null)
            {
                foreach (Transform barrier in newTrackPiece.barriers)
                {
                    barrier.localScale = new Vector3(barrier.localScale.x, barrierHeight, barrier.localScale.z);
                }
            }

            //coinspawn
            if(NetChecker.Instance != null && NetChecker.Instance.isNetVerified() || (GE_GameSettings.hasPurchasediAP("piggybank") || GE_GameSettings.hasPurchasediAP("gopremium")))
            {
                // Example: coinChance 0.3 and _chanceIncrease 0.5 need Random.value >= 0.2, an 80%
                // chance. A piece without coinPlacements counts as a miss.
                if (newTrackPiece.coinPlacements != null && (_didSpawnCoins == false || Random.value > 0.24f) &&
                    _trackPieces.Count > _minTrackPiecesForCoinSpawns && (Random.value + _chanceIncrease) >= (1f - newTrackPiece.coinChance))
                {
                    _chanceIncrease = 0;
                    spawnCoinsFromTransform(newTrackPiece.coinPlacements, newTrackPiece);
                    _didSpawnCoins = true;
                }
                else
                {
                    _chanceIncrease += 0.1f;
                    // Clearing this after a miss means the next piece skips the 76% gate.
                    _didSpawnCoins = false;
                }
            }

            //decals randomizer
            if (newTrackPiece.decalsRandomizer != null)
            {
                // All decal children are turned off, then exactly one random child is turned back
                // on.
                List<Transform> articleTransformList = new List<Transform>();
                foreach(Transform child in newTrackPiece.decalsRandomizer)
                {
                    articleTransformList.Add(child);
                    child.gameObject.SetActive(false);
                }

                if(articleTransformList.Count > 0)
                {
                    Transform selectedDecalTrans = articleTransformList.getRandomElementFromList(false);
                    selectedDecalTrans.gameObject.SetActive(true);
                }
            }

            //scene randomizer (non-barrier decorations, setpieces, etc.)
            if(newTrackPiece.sceneRandomizerParent != null)
            {
                // Each child of the randomizer parent is a group, and one member of each group
                // stays active.
                foreach (Transform articleParent in newTrackPiece.sceneRandomizerParent)
                {
                    List<Transform> articleTransformList = new List<Transform>();
                    foreach (Transform child in articleParent)
                    {
                        articleTransformList.Add(child);
                        child.gameObject.SetActive(false);
                    }

                    if (articleTransformList.Count > 0)
                    {
                        Transform selectedDecalTrans = articleTransformList.getRandomElementFromList(false);
                        selectedDecalTrans.gameObject.SetActive(true);
                    }
                }
            }

            //scene position randomizers (signs, decorations, etc.)
            if(newTrackPiece.objectPositionRandomizer.Count > 0)
            {
                foreach(GE_TrackPiece.ObjectPositionRandomizer par in newTrackPiece.objectPositionRandomizer)
                {
                    List<Transform> usableTargets = new List<Transform>();
                    Transform sceneObjectGO = null;
                    bool selectionIsPrimary = Random.value < par.chanceOfAppearingInFirstPosition ? true : false;

                    //organize points by viability and instance
                    for(int i = 0; i < par.objectPositionPickerParent.childCount; i++)
                    {
                        //first child is source
                        if(i == 0)
                        {
                            sceneObjectGO = par.objectPositionPickerParent.GetChild(i);
                        }
                        //other children are potential target positions if they are either the duplicate or the primary dependent on the evaluation
                        else if(i > 1 && selectionIsPrimary == false)
                        {
                            usableTargets.Add(par.objectPositionPickerParent.GetChild(i));
                        }
                        else if(selectionIsPrimary == true && i == 1)
                        {
                            usableTargets.Add(par.objectPositionPickerParent.GetChild(i));
                        }
                    }

                    Debug.Log(sceneObjectGO.gameObject.name + " spawn in primary position? " + selectionIsPrimary + " (" + (par.chanceOfAppearingInFirstPosition * 100).ToString("n0") + "%)");
                    // Random.Range with ints excludes its maximum and returns 0 for an empty
                    // range, so an empty target list makes ranIndx equal Count and takes the skip
                    // branch.
                    int ranIndx = Random.Range(0, usableTargets.Count);

                    if(ranIndx >= usableTargets.Count)
                    {
                        Debug.LogWarning("Not enough choices, skipping " + par.objectPositionPickerParent.gameObject.name);
                    }
                    else
                    {
                        sceneObjectGO.localPosition = usableTargets[ranIndx].localPosition;
                        sceneObjectGO.localRotation = usableTargets[ranIndx].localRotation;
                    }
                }
            }

            //spawn left barriers
            if (newTrackPiece.leftBarrierNodes != null)
            {
                // For each consecutive pair of nodes, a barrier is placed at the current node,
                // faced toward the previous one and stretched in z to the gap length.
                Transform previousBarrier = null;
                for (int e = 0; e < newTrackPiece.leftBarrierNodes.childCount; e++)
                {
                    Transform barrierNode = newTrackPiece.leftBarrierNodes.GetChild(e);
                    if (previousBarrier != null)
                    {
                        MGBaseObject dBarrier = createObj(GE_Assets.instance.dynamicBarrier);
                        if (e < newTrackPiece.leftBarrierNodes.childCount - 1)
                        {
                            dBarrier.transform.position = barrierNode.position;
                            dBarrier.transform.LookAt(previousBarrier, Vector3.up);
                        }
                        else
                        {
                            //forward facing barrier factors in the "blend" into subsequent track piece
                            Vector3 linkedPos = barrierNode.position;
                            // For the last segment the barrier starts at the first left node of
                            // the newest piece already in _trackPieces, since the new piece is not
                            // appended until the loop ends.
                            if (_trackPieces.Count > 0)
                            {
                                if (_trackPieces[_trackPieces.Count - 1].leftBarrierNodes != null)
                                {
                                    if (_trackPieces[_trackPieces.Count - 1].leftBarrierNodes.childCount > 0)
                                    {
                                        linkedPos = _trackPieces[_trackPieces.Count - 1].leftBarrierNodes.GetChild(0).position;
                                    }
                                }
                            }
                            dBarrier.transform.position = linkedPos;
                            dBarrier.transform.LookAt(previousBarrier, Vector3.up);
                        }
                        // z scale equals the distance between the barrier's position and the
                        // previous node.
                        dBarrier.transform.localScale = new Vector3(1, 1, (dBarrier.transform.position - previousBarrier.position).magnitude);
                        dBarrier.transform.parent = newTrackPiece.transform;
                        // Put on the obstacles layer so it takes part in that layer's physics and
                        // queries.
                        dBarrier.gameObject.layer = LayerMask.NameToLayer("obstacles");
                    }
                    previousBarrier = barrierNode;
                }
            }

            //spawn right barriers
            if (newTrackPiece.rightBarrierNodes != null)
            {
                // Mirrors the left side, using rightBarrierNodes.
                Transform previousBarrier = null;
                for (int e = 0; e < newTrackPiece.rightBarrierNodes.childCount; e++)
                {
                    Transform barrierNode = newTrackPiece.rightBarrierNodes.GetChild(e);
                    if (previousBarrier != null)
                    {
                        MGBaseObject dBarrier = createObj(GE_Assets.instance.dynamicBarrier);
                        if (e < newTrackPiece.rightBarrierNodes.childCount - 1)
                        {
                            dBarrier.transform.position = barrierNode.position;
                            dBarrier.transform.LookAt(previousBarrier, Vector3.up);
                        }
                        else
                        {
                            //forward facing barrier factors in the "blend" into subsequent track piece
                            Vector3 linkedPos = barrierNode.position;
                            if(_trackPieces.Count > 0)
                            {
                                if(_trackPieces[_trackPieces.Count-1].rightBarrierNodes != null)
                                {
                                    if(_trackPieces[_trackPieces.Count-1].rightBarrierNodes.childCount > 0)
                                    {
                                        linkedPos = _trackPieces[_trackPieces.Count - 1].rightBarrierNodes.GetChild(0).position;
                                    }
                                }
                            }
                            dBarrier.transform.position = linkedPos;
                            dBarrier.transform.LookAt(previousBarrier, Vector3.up);
                        }
                        dBarrier.transform.localScale = new Vector3(1, 1, (dBarrier.transform.position - previousBarrier.position).magnitude);
                        dBarrier.transform.parent = newTrackPiece.transform;
                        dBarrier.gameObject.layer = LayerMask.NameToLayer("obstacles");
                    }
                    previousBarrier = barrierNode;
                }
            }

            //add tracking to list
            _trackPieces.Add(newTrackPiece);
        }
    }

    /// <summary>
    /// Recursive: every leaf child gets a coin at its x, z and height 0.65, and one random child
    /// that has children is recursed into. On the first two pieces, groups of more than 10 children
    /// are left out.
    /// </summary>
    private void spawnCoinsFromTransform(Transform inTrans, GE_TrackPiece parentTP)
    {
        List<Transform> validChildTransforms = new List<Transform>();

        foreach (Transform child in inTrans)
        {
            if (child.childCount == 0)
            {
                GE_Coin coin = createObj<GE_Coin>(GE_Assets.instance.coin);
                coin.transform.parent = parentTP.transform;
                
                coin.transform.position = new Vector3(child.position.x, 0.65f, child.position.z);
                MGTools.recursiveLayerChange(coin.transform, "collectables");
            }
            else
            {
                if(_trackPieces.Count < 3 && child.childCount > 10) { continue; }

                validChildTransforms.Add(child);
            }
        }

        if (validChildTransforms.Count > 0)
        {
            spawnCoinsFromTransform(validChildTransforms.getRandomElementFromList(false), parentTP);
        }
    }

    public void placeFrontCap()
    {
        // Does nothing when the level has no cap prefab or the track is empty.
        if (frontCapTransform == null) { return; }

        if (_trackPieces.Count > 0)
        {
            if (_frontCap == null)
            {
                // Created once and reused, so later calls only move it.
                _frontCap = createObj<GE_TrackPiece>(frontCapTransform);
                _frontCap.s = 1.75f;
            }

            SetUnlitShader(_frontCap, true);

            _frontCap.transform.position = _trackPieces[0].transform.position;
            // Moves the cap so its forward exit meets the rear exit of the oldest piece; the exit
            // is read after the first move, so the offset is exact.
            _frontCap.transform.position += _trackPieces[0].rearExit.transform.position - _frontCap.forwardExit.transform.position;
        }
    }

    /// <summary>
    /// Destroys every piece and lays a fresh run; zProgress keeps its value, so difficulty
    /// continues from where it was.
    /// </summary>
    public void rebuildTrack()
    {
        foreach (GE_TrackPiece trackPiece in _trackPieces)
        {
            trackPiece.destruct();
        }

        _trackPieces.Clear();

        _trackPieceProgressionValueTotal = 0;

        addTrackPieces(10);
    }

    /// <summary>
    /// Empty hook; the subclasses shown only call base.
    /// </summary>
    public virtual void buildTrackSegments() { }

    public override void Update()
    {
        base.Update();

        // The ground follows the car's x and z once the car is past z = 0.
        if (_bigGround != null && GE_GameEngine.instance.activeCar != null && GE_GameEngine.instance.activeCar.z > 0)
        {
            //pass car x,z data to big ground piece
            _bigGround.transform.position = new Vector3(GE_GameEngine.instance.activeCar.x, -0.01f, GE_GameEngine.instance.activeCar.z);
            if (_bigGround.GetComponent<Renderer>() != null)
            {
                //calculate UV offset
                float rawX = (((-_bigGround.x) / (_bigGround.transform.localScale.x * 2f)));
                float rawZ = (((-_bigGround.z) / (_bigGround.transform.localScale.z * 2f)));
                float uvOffsetX = MathLib.modFloat(rawX, 1);
                float uvOffsetZ = MathLib.modFloat(rawZ, 1);
                _bigGround.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(uvOffsetX, uvOffsetZ));
            }
        }
        
        // Anchors, distance and track upkeep run only while a car is alive and the web demo is
        // off.
        if (GE_GameEngine.instance.activeCar != null && GE_GameEngine.instance.carAlive && GE_Main.instance.autoWebDemo == false)
        {
            //establish nearest distance anchorpoint
            float closestDistance = float.MaxValue;
            foreach (GE_TrackPiece tp in _trackPieces)
            {
                foreach (GE_DistanceAnchorNode dNode in tp.distanceNodeList)
                {
                    // Distance is measured to the piece origin, not to the node, so all nodes of a
                    // piece tie and, with the strict <, only each piece's first node can win.
                    float candDist = (tp.transform.position - GE_GameEngine.instance.activeCar.transform.position).sqrMagnitude;
                    if (candDist < closestDistance)
                    {
                        closestDistance = candDist;
                        _nearestDistanceAnchor = dNode;
                    }
                }
            }

            if (GE_GameEngine.instance != null && GE_GameEngine.instance.activeCar != null && GE_GameEngine.instance.activeCar.z > 0 &&
                GE_GameEngine.instance.activeCar.isInUI == false && GE_GameEngine.instance.activeCar.replayMode == false)
            {
                // Any new furthest z resets the stall timer.
                if(GE_GameEngine.instance.activeCar.z > _furthestZ)
                {
                    //we are going forward properly
                    _furthestZ = GE_GameEngine.instance.activeCar.z;
                    _donutHackBuffer = 0;
                }
                else
                {
                    //we are going backwards due to a donut and a hole in our track, bufferize that time
                    _donutHackBuffer += MGTime.deltaTime;
                }

                // Under the threshold, straight-line movement since the last sample is credited,
                // backward movement included.
                if(_donutHackBuffer < _donutHackBufferThreshhold)
                {
                    //we can safely record distance, the time we are not moving is not too long for a "donut"
                    // The first sample after a reset measures from the origin, since
                    // _lastRecordedCarPosition starts at zero.
                    GE_GameEngine.instance.addDistanceReached((GE_GameEngine.instance.activeCar.transform.position - _lastRecordedCarPosition).magnitude);
                    _lastRecordedCarPosition = GE_GameEngine.instance.activeCar.transform.position;
                }
                else
                {
                    //too long off the furthest z: the way back to it is not credited either
                    _lastRecordedCarPosition = GE_GameEngine.instance.activeCar.transform.position;
                }
            }
            

            //determine and manage distance from cap piece
            int cleanupOffset = 0;
            // Picks the piece whose origin is nearest the car and marks pieces before index minus
            // _cleanupBackStep for removal; e.g. index 6 with back step 4 removes 2.
            float closestSqrL = float.MaxValue;
            for (int a = 0; a < _trackPieces.Count; a++)
            {
                GE_TrackPiece tp = _trackPieces[a];
                float sqrDist = (tp.transform.position - GE_GameEngine.instance.activeCar.transform.position).sqrMagnitude;

                if (sqrDist < closestSqrL)
                {
                    closestSqrL = sqrDist;
                    _closestTrackPiece = tp;
                    cleanupOffset = a - _cleanupBackStep;
                }
            }

            int cleanups = 0;

            if (cleanupOffset >= 0)
            {
                cleanups = cleanupOffset;
            }
            else
            {
                cleanups = 0;
            }

            bool cleanPass = false;

            //while the current item should be cleaned up (since it passed out of our cleanover area
            while (cleanups > 0)
            {
                cleanPass = true;

                // Removes from the front, oldest first, so the nearest piece ends up at index
                // _cleanupBackStep.
                _trackPieces[0].destruct();
                _trackPieces.RemoveAt(0);

                cleanups--;
            }

            // Rebuilt from the remaining pieces, so removed pieces free up room against
            // _maxTrackPieces.
            _trackPieceProgressionValueTotal = 0;
            foreach (GE_TrackPiece tP in _trackPieces)
            {
                _trackPieceProgressionValueTotal += tP.progressionValue;
            }

            if (_trackPieceProgressionValueTotal < _maxTrackPieces)
            {
                // At most one piece is added per frame.
                addTrackPieces(1);
            }

            if (cleanPass)
            {
                // The cap only moves when pieces were removed, because only then does
                // _trackPieces[0] change.
                placeFrontCap();
            }
        }

        //LUMA environment scaling
        if (GE_GameSettings.performanceLevel != 2)
        {
            // Sun angle 30 maps to 1 and 120 to 0, clamped; angle 75 gives 0.5.
            float sunRawVal = 1.0f - ((GE_GameEngine.instance.sunAngle - 30) / 90.0f);

            if (sunRawVal < 0)
            {
                sunRawVal = 0;
            }
            if (sunRawVal > 1)
            {
                sunRawVal = 1;
            }

            // Taken before the easing below, so it uses last frame's exposure.
            float autoExpOffset = (sunRawVal - _cameraExposure);

            if (sunRawVal > _cameraExposure + 0.01f)
            {
                _cameraExposure += 0.003f;
            }
            if (sunRawVal < _cameraExposure - 0.01f)
            {
                _cameraExposure -= 0.003f;
            }

            autoExpOffset *= 1.35f;
            autoExpOffset *= _sunMultiplier;
            // Only a sun brighter than the current exposure adds a boost.
            if (autoExpOffset < 0)
            {
                autoExpOffset = 0;
            }

            // Example with multiplier 0.75, sun 0.5 and boost 0: fg 1.1875, bg 1.13125, fog
            // 1.1875, sun exposure 0.1921875.
            float fgLuma = 1f + 0.5f * _sunMultiplier - sunRawVal * 0.5f * _sunMultiplier + autoExpOffset * 1 * _sunMultiplier;
            float bgLuma = 1 + (sunRawVal * 0.35f + autoExpOffset * 1f) * _sunMultiplier;
            float fogLuma = 1 + (sunRawVal * 0.5f + autoExpOffset * 1) * _sunMultiplier;
            float sunEx = (0.2f + (sunRawVal * 0.15f) * _sunMultiplier + autoExpOffset * 0.125f) * _sunMultiplier;

            // Pulls fog toward 1: a flatten of 0 leaves it unchanged and 1 forces 1; the base
            // class never changes it from 0.
            fogLuma += (1 - fogLuma) * _fogLumaFlatten;

            Shader.SetGlobalFloat("_E_LUMA_FG", fgLuma);
            Shader.SetGlobalFloat("_E_LUMA_BG", bgLuma);
            Shader.SetGlobalFloat("_FOG_LUMA", fogLuma);
            Shader.SetGlobalFloat("_SUN_EXPOSURE", sunEx);
        }
    }

    //dictionary to allow us to transfer shaders to lower setting while maintaining non-shared texture maps (eg: atlas each)
    private Dictionary<Material, Material> dictMaterials;

    /// <summary>
    /// Above performance level 0, any renderer whose shader name matches a standardCurvedFogShaders
    /// entry gets a cached clone of its material. The clone keeps that material's own textures but
    /// uses mediumShader at level 1 with the flag, or unlitShader otherwise. The clone is keyed by
    /// the original material, so pieces sharing a material share one clone, and the shader choice
    /// made for the first clone is the one reused.
    /// </summary>
    private void SetUnlitShader(MGBaseObject trackPiece, bool useMediumShaderIfPossible = false)
    {
        //if preffered, swap out shader for performance reasons
        if (GE_GameSettings.performanceLevel != 0)
        {
            if(dictMaterials == null)
            {
                dictMaterials = new Dictionary<Material, Material>();
            }

            //flag for hardcoded handle on specific shaders
            bool skyDomeCityFog = false;
            // Only an exact GE_City instance skips its skydome renderers.
            if(this.GetType() == typeof(GE_City))
            {
                skyDomeCityFog = true;
            }

            MeshRenderer[] mrs = trackPiece.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer mr in mrs)
            {
                if (skyDomeCityFog && mr.gameObject.name.StartsWith("skydome"))
                {
                    Debug.LogWarning("CITY SKYDOME SKIP:  " + trackPiece.name);
                    continue;
                }

                Shader foundShader = GE_Assets.instance.standardCurvedFogShaders.Find(s => s.name == mr.sharedMaterial.shader.name);

                if (foundShader)
                {
                    if (dictMaterials.ContainsKey(mr.sharedMaterial))
                    {
                        mr.sharedMaterial = dictMaterials[mr.sharedMaterial];
                    }
                    else
                    {

                        dictMaterials.Add(mr.sharedMaterial, new Material(mr.sharedMaterial));

                        if (GE_GameSettings.performanceLevel == 1 && useMediumShaderIfPossible == true)
                        {
                            dictMaterials[mr.sharedMaterial].shader = GE_Assets.instance.mediumShader;
                        }
                        else
                        {
                            dictMaterials[mr.sharedMaterial].shader = GE_Assets.instance.unlitShader;
                        }

                        mr.sharedMaterial = dictMaterials[mr.sharedMaterial];
                    }
                }
            }
        }
    }
}
