/*
 * Uses the alternate gibs when the crash happens past distance 5000.
 */
using UnityEngine;

public class GE_PlayerCar_Herbie : GE_PlayerCar {

	public override void die () {
		useAlternateGibs = GE_GameEngine.instance.getPlayerDist() > 5000f;
		base.die();
	}
}
