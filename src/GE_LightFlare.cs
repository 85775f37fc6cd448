/*
 * Places a flare each LateUpdate: it takes the vector from an origin to the game camera and,
 * within 250 units, sits projectionDist along it, faces the camera, and optionally spins and
 * scales its inner object; farther away it can hide that object. The origin is worldAnchor if set,
 * else the current position when useLocalPosition is set, else the world position captured in
 * Start.
 */
using UnityEngine;

public class GE_LightFlare : MonoBehaviour 
{
	public GameObject inner;
	public GameObject worldAnchor;

	public float projectionDist = 2.5f;
	public bool variableScaleByCameraDistance = true;
	public bool rotateInnerForLensEffect = true;
	public bool useDistanceBasedDeactivation = true;

	public bool useLocalPosition;

	private Vector3 _startPos;
	private Vector3 _startPosLocal;

	void Start () 
	{
		this._startPos = this.transform.position;
		this._startPosLocal = this.transform.localPosition;
	}

	void LateUpdate()
	{
		if (GE_GameEngine.instance != null)
		{
			float maxDist = 250f;
			Vector3 distVec = Vector3.zero;
			if (this.worldAnchor != null)
			{
				distVec = GE_GameEngine.instance.gameCamera.transform.position - this.worldAnchor.transform.position;
			}
			else if (this.useLocalPosition)
			{
				distVec = GE_GameEngine.instance.gameCamera.transform.position - this.transform.position;
			}
			else
			{
				distVec = GE_GameEngine.instance.gameCamera.transform.position - this._startPos;
			}
			// Squared lengths are compared, which avoids a square root.
			if (distVec.sqrMagnitude < maxDist * maxDist)
			{
				if (this.useDistanceBasedDeactivation)
				{
					this.inner.SetActive(true);
				}
				if (this.worldAnchor != null)
				{
					this.transform.position = this.worldAnchor.transform.position + distVec.normalized * projectionDist;
				}
				else if (this.useLocalPosition)
				{
					this.transform.localPosition = this._startPosLocal + (distVec.normalized * projectionDist);
				}
				else
				{
					this.transform.position = this._startPos + (distVec.normalized * projectionDist);
				}
				this.transform.LookAt(GE_GameEngine.instance.gameCamera.transform);

				if (this.rotateInnerForLensEffect)
				{
					// A forwardCamDP of 0 gives a roll of -35 degrees, and 1 gives 35.
					this.inner.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, GE_GameEngine.instance.forwardCamDP * 70f - 35f));
				}
				if (this.variableScaleByCameraDistance)
				{
					// Scale falls with squared distance: at 125 units p is 0.25, so the inner
					// scale is 2 × 0.75 = 1.5.
					float p = distVec.sqrMagnitude / (maxDist * maxDist);
					float scaleV = Mathf.Clamp(1f-p, 0f, 1f);
					this.inner.transform.localScale = Vector3.one * 2 * scaleV;
				}
			}
			else if (this.useDistanceBasedDeactivation)
			{
				this.inner.SetActive(false);
			}
		}
	}
}
