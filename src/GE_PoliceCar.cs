/*
 * Adds a siren to a player car. Once the engine reports a player distance above 2000 and the car
 * is not shown in a UI, both flares are enabled and pulse alternately between full and 0.05 scale,
 * and the siren sound loops. Otherwise the flares are hidden and the sound is stopped. In replay
 * mode the sound is silenced and the flash timer follows the replay clock.
 */
using UnityEngine;
using MGExtensions;

public class GE_PoliceCar : GE_PlayerCar
{
	private float _sirenTimer;
	
	public AudioSource sirenSound;
	public GameObject sirenFlareRed;
	public GameObject sirenFlareBlue;
	
	public GE_PoliceCar()
	{
	}
	
	override public void Update()
	{
		base.Update ();
		
		if (GE_GameEngine.instance != null) {
			if (GE_GameEngine.instance.getPlayerDist() > 2000 && isInUI == false) {
				sirenFlareRed.SetActive(true);
				sirenFlareBlue.SetActive(true);
				_sirenTimer += MGTime.deltaTime;
				if (replayMode) {
						if (sirenSound.isPlaying){
								sirenSound.Stop();
						}
						if (GE_GameEngine.instance != null) {
								// Tying the timer to replay time makes the flashes repeat the same
								// way in playback, rather than following the value built up frame
								// by frame.
								_sirenTimer = GE_GameEngine.instance.getReplayTime();
						}
				}
				// Flips every quarter second. At 0.3 s, (int)(1.2) % 2 is 1, so red grows; at 0.6
				// s, 2 % 2 is 0, so blue grows.
				bool sirenSwitch = (int)(_sirenTimer * 4) % 2 > 0;
				if (sirenSwitch) {
						sirenFlareRed.transform.localScale += (Vector3.one - sirenFlareRed.transform.localScale) * MGTime.delta25;
						sirenFlareBlue.transform.localScale += ((Vector3.one * 0.05f)- sirenFlareBlue.transform.localScale) * MGTime.delta25;
				}
				else {
						sirenFlareRed.transform.localScale += ((Vector3.one * 0.05f)- sirenFlareRed.transform.localScale) * MGTime.delta25;
						sirenFlareBlue.transform.localScale += (Vector3.one - sirenFlareBlue.transform.localScale) * MGTime.delta25;
				}
				
				// The sound starts only outside replay and only when the sound manager's volume is
				// above zero.
				if (sirenSound.isPlaying == false && replayMode == false && MGSoundManager.instance._audioSoundVolume > 0) {
					sirenSound.Play();
				}
			}
			else {
					sirenFlareRed.SetActive(false);
					sirenFlareBlue.SetActive(false);
					
					if (sirenSound.isPlaying){
						sirenSound.Stop();
					}
			}
		}
	}
}
