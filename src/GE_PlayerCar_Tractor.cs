/*
 * Extends the player car with a slow-down-and-shake phase and exhaust smoke. Each frame after the
 * base update, and only while the game engine exists, a running timer decides whether
 * speedModifier eases toward a crawl with a vertical body bob or back toward full speed. A second
 * timer spawns a pooled smoke particle at the pipe roughly three times a second. init must run
 * before Update, because the bob is an offset from the body mesh's local position saved there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGExtensions;
public class GE_PlayerCar_Tractor : GE_PlayerCar
{
		private Vector3 _bmLocalP;
		private float _timer;
		private float _pipeTimer;
		public Transform pipeExit;
		
		public GE_PlayerCar_Tractor()
		{
		}
	
		override public void init()
		{
				base.init();
				
				_bmLocalP = bodymesh.transform.localPosition;
		}
		
		override public void Update()
		{
				base.Update ();

				if (GE_GameEngine.instance != null) {
						_timer += MGTime.deltaTime;
						// While z is above 50 and fewer than 60 seconds have passed, the modifier
						// moves 0.5% of the way to 0.025 each frame: from 1.0, one frame gives 1 +
						// (0.025 - 1) * 0.005 = 0.995125.
						if (z > 50 && _timer < 60) {
								speedModifier += (0.025f - speedModifier) * 0.005f;
								// The bob amplitude is redrawn every frame between 0.15 and 0.25,
								// so the sine wobble also jitters.
								bodymesh.transform.localPosition = _bmLocalP + new Vector3 (0, Mathf.Sin(_timer * 0.5f) * (0.15f + UnityEngine.Random.value * 0.1f), 0);
						} else {
								speedModifier += (1.0f - speedModifier) * 0.005f;
						}
						
						_pipeTimer += MGTime.deltaTime;
						if (_pipeTimer > 0.33f) {
								_pipeTimer = 0;
								GE_TrackSmokeParticle tsp = GE_GameEngine.instance.getSmokeParticle();
								float scaleAdder = 0.0035f;
								if (tsp != null) {
										List<Vector3> randomWheel = new List<Vector3>();
										randomWheel.Add(w_model_rl.transform.position);
										randomWheel.Add(w_model_rr.transform.position);
										Vector3 rndPos = MGTools.getRandomElementFromList<Vector3>(randomWheel, false);
										tsp.transform.position = pipeExit.transform.position;
										// Start size falls between 0.001 and 0.051; multiplying
										// two random values pushes most puffs toward the small
										// end.
										tsp.s = 0.001f + (UnityEngine.Random.value * UnityEngine.Random.value * 0.05f);
										tsp.scaleUp = scaleAdder;
										// The two terms add to twice the car's velocity:
										// velocity.x of 10 gives pVelocity.x 20 and vx of 20 plus
										// MathLib.rsplit times 5.
										Vector3 pVelocity = velocity * 0.5f;
										pVelocity += velocity * 1.5f * 1.0f;
										tsp.vx = pVelocity.x + (MathLib.rsplit * (pVelocity.x * 0.25f));
										tsp.vz = pVelocity.z + (MathLib.rsplit * (pVelocity.z * 0.25f));
										tsp.vy = 0.5f;
										MGMeshUtil.setMeshColor(tsp, new Color(1.0f, 1.0f, 1.0f, 1.0f), false, false);
										tsp.clearMeshOnDestruct = true;
								}
						}
				}
		}
}
