/*
 * Describes one track segment for level building. Inspector fields carry difficulty, progression,
 * camera tweaks, exits, barrier and coin node parents, and randomizer settings, and the editor
 * gizmos draw them. When showColliders is on, OnDrawGizmos shows wire shapes for child box and
 * sphere colliders; it also draws yellow spheres at coin spots, spheres at both exits, and
 * polylines along the barrier nodes. Ticking macro in the inspector runs a one-shot pass on the
 * next gizmo draw that resets the scale of scene objects with certain names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGExtensions;

public class GE_TrackPiece : MGBaseObject
{
		public float coinChance = 0.25f;
		public bool showColliders = false;
		
		public int difficultyRating = 1;
		public float difficultyRampAdditional = 0;
		
		public int progressionValue = 1;
		
		public GameObject forwardExit;
		public GameObject rearExit;
		
		public Transform coinPlacements;
		public Transform barriers;
		
		public bool isFrontCap = false;
		
		public Transform leftBarrierNodes;
		public Transform rightBarrierNodes;
		
		public bool doOnTrackCheck = false;
		public bool forceDifferentSubsequentPiece = false;
		
		public bool canBeStartPiece = false;
		
		public float cameraHeightMod = 0;
		public float cameraRearMod = 0;
		public float cameraFOVMod = 0;
		
		public Transform distanceNodes;
		
		[HideInInspector]
		public List<GE_DistanceAnchorNode> distanceNodeList = new List<GE_DistanceAnchorNode>();

		public bool macro = false;
		
		/// <summary>
		/// Pairs a parent of candidate positions with a 0 to 1 chance of using the first one;
		/// Serializable lets the inspector edit the list entries.
		/// </summary>
		[Serializable]
		public struct ObjectPositionRandomizer 
		{
			public Transform objectPositionPickerParent;
			[Range(0, 1)]
			public float chanceOfAppearingInFirstPosition;
		}
		
		[SerializeField]
		public List<ObjectPositionRandomizer> objectPositionRandomizer;
    
		public List<Transform> subsequentInvalidList;
    
		public Transform decalsRandomizer; 
    
		public Transform sceneRandomizerParent;
		
		public GE_TrackPiece()
		{
		}
		
		
		/// <summary>
		/// Walks the coin hierarchy depth first and draws a 0.5 sphere at each leaf transform; a
		/// parent whose own active flag is off hides its whole subtree.
		/// </summary>
		private void handleCoinsGizmo(Transform tParent)
		{
			if (tParent.gameObject.activeSelf) {
				foreach (Transform t in tParent){
						if (t.childCount == 0) {
								Gizmos.color = Color.yellow;
								Gizmos.DrawSphere (t.position, 0.5f);
						} else {
								handleCoinsGizmo (t);
						}
				}
			}
		}
		
		private void OnDrawGizmos()
		{
				if (showColliders) {
						BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();
						foreach (BoxCollider boxCollider in boxColliders) {
								// The matrix carries the collider's position, rotation and world
								// scale, so center and size are drawn in the collider's local
								// space.
								Matrix4x4 matrix = new Matrix4x4();
								matrix.SetTRS(boxCollider.transform.position, boxCollider.transform.rotation, boxCollider.transform.lossyScale);
								Gizmos.matrix = matrix;
								Gizmos.DrawWireCube (boxCollider.center, boxCollider.size);
						}
	
						SphereCollider[] sphreColliders = GetComponentsInChildren<SphereCollider>();
						foreach (SphereCollider sphereCollider in sphreColliders) {
								Matrix4x4 matrix = new Matrix4x4();
								// The radius is folded into the scale, and a unit sphere is drawn
								// at the transform's origin.
								matrix.SetTRS(sphereCollider.transform.position, sphereCollider.transform.rotation, sphereCollider.transform.lossyScale * sphereCollider.radius);
								Gizmos.matrix = matrix;
								Gizmos.DrawWireSphere (Vector3.zero, 1);
						}
	
						// Resets the gizmo matrix so the coin, exit and barrier drawings that
						// follow use world coordinates.
						Gizmos.matrix = Matrix4x4.identity;
				}
				
				if (coinPlacements != null) {
					handleCoinsGizmo(coinPlacements);
				}
				
				// Both exits are used without a null check, so a piece needs forwardExit and
				// rearExit assigned for these spheres to draw.
				Gizmos.DrawWireSphere(forwardExit.transform.position, 2); 
				Gizmos.DrawWireSphere(rearExit.transform.position, 2); 

				if (macro) {
            // Clearing the flag first makes the pass run once each time it is ticked.
            macro = false;

            // One scene-wide search is reused by all four loops. Each loop matches exact object
            // names, and streetlight lights also get a fixed local position.
            GameObject[] gos = UnityEngine.Object.FindObjectsOfType<GameObject>();
            foreach (GameObject go in gos) {
                if (go.name == "mCitySupportPilon") {
                    go.transform.localScale = new Vector3(1,1,1);
                }
                if (go.name == "mRoadPiece4x1") {
                    go.transform.localScale = new Vector3(1,1,1);
                }
            }
						
						foreach (GameObject go in gos) {
								if (go.name == "mStreetlightFrame") {
										go.transform.localScale = new Vector3(1,1,1);
								}
						}

						
            foreach (GameObject go in gos) {
                if (go.name == "mCityBarricade") {
                    go.transform.localScale = new Vector3(1,1,1);
                }
            }
						
						foreach (GameObject go in gos) {
								if (go.name == "mStreetLightLight") {
										go.transform.localPosition = new Vector3(3.6f, 4.34f, 0f);
										go.transform.localScale = new Vector3(1,1,1);
								}
						}
				}
				
				if (leftBarrierNodes != null) {
						Gizmos.color = Color.white;
						Transform tLast = null;
						// Links consecutive child nodes in hierarchy order with white lines and
						// marks the last node with a 1-unit sphere; a single node draws only the
						// sphere.
						foreach (Transform t in leftBarrierNodes) {
								if (tLast != null) {
										Gizmos.DrawLine(t.position,tLast.position);
								}
								tLast = t;
						}
						if (tLast != null) 
								Gizmos.DrawWireSphere(tLast.position, 1f);
				}
				
				if (rightBarrierNodes != null) {
						Gizmos.color = Color.white;
						Transform tLast = null;
						foreach (Transform t in rightBarrierNodes) {
								if (tLast != null) { 
										Gizmos.DrawLine(t.position,tLast.position);
								}
								tLast = t;
						}
						if (tLast != null) 
								Gizmos.DrawWireSphere(tLast.position, 1f);
				}
		}
}
