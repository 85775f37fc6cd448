using UnityEngine;
using MGExtensions;

/// <summary>
/// Pooled smoke puff that grows, drifts, slows down and is destroyed after about 0.5 s or after
/// 0.25 s spent off screen.
/// </summary>
public class GE_TrackSmokeParticle : MGBaseObject
{
    private float _invisTimer = 0;
    private float _lifespan = 1.0f;
    public float scaleUp = 0.035f;

    public GE_TrackSmokeParticle()
    {
    }

    override public void init()
    {
        base.init();

        autoDestruct = true;
		
		transform.rotation = Quaternion.Euler(
			new Vector3(
				MathLib.rsplit * 360.0f,
				MathLib.rsplit * 360.0f,
				MathLib.rsplit * 360.0f
			)
		);
    }

    /// <summary>
    /// Restores the full lifespan and clears the time off screen on reuse from the pool.
    /// </summary>
    override public void refresh()
    {
        base.refresh();

        _lifespan = 1.0f;
        _invisTimer = 0;
    }

    override public void Update()
    {
        base.Update();

        if (GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay)
        {
            // _invisTimer is not reset when the puff comes back on screen, so time off screen adds up over its life.
            if (GetComponent<Renderer>().isVisible == false){
                _invisTimer += MGTime.deltaTime;
                if (_invisTimer > 0.25f)
                {
                    destruct();
                }
            }
            s += scaleUp * MGTime.deltaP;
			// Soft caps: above 3, and then above 2, the scale is pulled 20% of the way back each
			// frame instead of clamped.
			if (s > 3) {
				s += (3 - s) * 0.2f;
			}
			if (s > 2) {
				s += (2 - s) * 0.2f;
			}
            
            x += vx * MGTime.delta50;
            z += vz * MGTime.delta50;
            vx += (0 - vx) * 0.01f * MGTime.deltaP;
            vz += (0 - vz) * 0.01f * MGTime.deltaP;
            // Lifespan 1 falls at twice real time, which gives about 0.5 s.
            _lifespan -= MGTime.deltaTime * 2;

            if (_lifespan < 0)
            {
                destruct();
            }
        }
    }
}
