/*
 * Configures the menu system's UI camera and tracks menu navigation. init positions the camera and
 * fits its orthographic size. openUIScreen logs the screen type to analytics before opening the
 * screen. Update switches the camera's clear mode depending on whether a game engine instance
 * exists.
 */
using System;
using MGExtensions;
using UnityEngine;

public class UI_MenuSystem : MGMenuSystem
{
		public Canvas canvas;
		public UI_MenuSystem()
		{
		}
		
		override public void init() 
		{
				base.init();
				
				if (!enabled) return;
				
				if (_uiCamera != null)
				{
						// Centers the camera in depth and fits the ortho size; the fixed z of -750
						// set afterwards wins.
						_uiCamera.transform.position = new Vector3(0, 0, -_uiCamera.farClipPlane * 0.5f);
						recalculateOrtho();
						_uiCamera.transform.position = new Vector3(0, 0, -750.0f);
				}
				else
				{
						Debug.LogWarning("UISystem can't find a camera");
				}
		}
		
		/// <summary>
		/// The half-height is fixed at 768 on portrait or square screens; landscape scales it by
		/// height over width, so 1920x1080 gives 768 * 0.5625 = 432.
		/// </summary>
		public void recalculateOrtho()
		{
				uiCam.orthographicSize = 768;
				if (Screen.width > Screen.height) {
						float ratio = (float)Screen.height / (float)Screen.width;
						uiCam.orthographicSize *= ratio;
				}
		}
		
		override public void openUIScreen<T>(String customInputVal = "")
		{
				GE_Analytics.MenuNav(typeof(T).ToString ());
				base.openUIScreen<T>(customInputVal);
		}
		
		override public void Update()
		{
			if (!enabled) return;
			
			// With a game running, clearing only depth lets the UI draw over the game view;
			// otherwise the camera clears to a solid color.
			if(GE_GameEngine.instance != null && _uiCamera != null){
					_uiCamera.clearFlags = CameraClearFlags.Depth;
			}
			else if(_uiCamera != null){
					_uiCamera.clearFlags = CameraClearFlags.SolidColor;
			}
			
			base.Update();
		}
}
