using UnityEngine;

// Crash explosion placed at the crash point; removes itself once its particles are spent.
public class GE_CarBoom : MGBaseObject
{
	public ParticleSystem fireBoom;
	public ParticleSystem sparkBboom;
	public float lifeTime = 4f;
	private float _age;

	public override void Update()
	{
		base.Update();
		_age += Time.deltaTime;
		if (_age > lifeTime)
			destruct();
	}
}
