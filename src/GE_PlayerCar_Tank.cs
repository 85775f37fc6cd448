/*
 * Adds tread scrolling, a cannon burst and a turret to the player car. The cannon fires each time
 * distance crosses a multiple of 1000. The turret turns to follow the motion direction.
 * base.Update runs first, so the turret uses the _motionVec that handleMovement just set.
 */
using UnityEngine;

public class GE_PlayerCar_Tank : GE_PlayerCar {

	public MeshRenderer[] treadRenderers;
	public ParticleSystem[] particleSystems;
	float _treadOffset;
	public GameObject _turretObject;
	public bool _turretIndependent = true;
	public float _turrentRotationSpeed = 1f;
	int _cannonMark;	// the last thousand mark the cannon fired at

	public override void Update () {
		base.Update ();
		_treadOffset += velocity.magnitude * 0.02f;
		// The offset rises with speed and jumps from above 0.05 back to -0.13, which loops the
		// scroll.
		if (_treadOffset > 0.05f) {
			_treadOffset = -0.13f;
		}
		for (int i = 0; i < treadRenderers.Length; i++) {
			treadRenderers[i].material.SetTextureOffset("_MainTex", new Vector2(0f, _treadOffset));
		}
		// Fires once as the distance passes each multiple of 1000.
		if (GE_GameEngine.instance != null && (int)GE_GameEngine.instance.getPlayerDist() / 1000 > _cannonMark && GE_GameEngine.instance.getPlayerDist() > 900f) {
			_cannonMark = (int)GE_GameEngine.instance.getPlayerDist() / 1000;
			FireCannon();
		}
		// The turret turns only while the car moves, blending toward the motion direction rotated
		// -90 degrees.
		if (!isInUI && _turretIndependent && velocity.magnitude > 0 && !replayMode) {
			_turretObject.transform.rotation = Quaternion.Lerp(_turretObject.transform.rotation, Quaternion.LookRotation(Quaternion.AngleAxis(-90,transform.up) * _motionVec.normalized), _turrentRotationSpeed * MGTime.deltaTime);
		}
	}

	public void FireCannon () {
		foreach (ParticleSystem p in particleSystems) {
			p.Emit(120);
		}
	}
}
