/*
 * Keeps a list of skid points mirrored into a LineRenderer and removes the line once the active
 * car is far away. addPoint appends one point and grows the renderer by one vertex. rebuild shows
 * only a prefix of the stored points. Update checks the distance once a second.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MGExtensions;
public class GE_SkidLine : MGBaseObject
{
		private List<Vector3> _points = new List<Vector3>();
		public LineRenderer lr;
		
		public int startingFrameID;
		
		public float skidWidth = 0.25f;
		private float _dCheckTimer = 0;
		
		public GE_SkidLine()
		{
		}
	
		override public void init()
		{
				base.init();
		}
		
		public int numPoints
		{
			get { return _points.Count; }
		}
		
		public Vector3 finalPoint
		{
			get 
			{ 
				if (_points.Count > 0) {
						return _points[_points.Count - 1];
				}
				// An empty line reports the world origin, so the distance check then measures from
				// there.
				return Vector3.zero;
			}
		}
		
		public void addPoint(Vector3 inPoint)
		{
				_points.Add(inPoint);
				
				lr.SetWidth(skidWidth, skidWidth);
				lr.SetVertexCount(_points.Count);
				lr.SetPosition(_points.Count - 1, inPoint);
		}
		
		/// <summary>
		/// Truncates the rendered line to numFrames vertices without touching _points, so a later
		/// call with a larger count brings the points back; the default of 0 shows nothing.
		/// </summary>
		public void rebuild(int numFrames = 0)
		{
				lr.SetVertexCount(numFrames);
				for (int i = 0; i < _points.Count; ++i) {
						if (i >= numFrames) {
								break;
						}
						
						lr.SetPosition(i, _points[i]);
				}
		}
		
		override public void Update()
		{
				base.Update();
				
				
				if (GE_GameEngine.instance.activeCar != null) {
						_dCheckTimer += MGTime.deltaTime;
						if (_dCheckTimer > 1.0f) {
								_dCheckTimer = 0;
								// Destroys the line when its last point is more than 500 units
								// from the active car.
								if ((finalPoint - GE_GameEngine.instance.activeCar.transform.position).magnitude > 500.0f) {
										destruct();
								}
						}
				}
		}
}
