// The garage (buying, selecting, store, code and special cars) and the car variants, through the game.
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
	[Fact]
	public void BuyingNeedsThePriceThenTheBoughtCarIsSelectedAndRaces()
	{
		Play.Start();
		Ui.TapWait("gIconPlay");
		Ui.TapWait("gBtnPlay");
		Assert.Equal("UI_Screen_CarSelect", Play.Screen());
		Assert.True(Ui.Shows("Classic") && Ui.Shows("gIconTick"));

		// One coin short of the price. The balance asserted below is 499, so the save starts at 0
		// coins and carCost is 500, the price the garage shows.
		GE_GameSettings.addCoins(GE_GameSettings.carCost - 1);
		Ui.TapWait("gIconNext");
		Assert.True(Ui.Shows("Police") && Ui.Shows("500"));
		// With 499 coins the purchase is refused and the balance is unchanged.
		Ui.TapWait("gIconBuy");
		Assert.False(GE_GameSettings.isCarOwned("police"));
		Assert.Equal(499, GE_GameSettings.numCoins);

		// With exactly 500 coins the purchase succeeds and leaves the balance at 0.
		GE_GameSettings.addCoins(1);
		Ui.TapWait("gIconBuy");
		Assert.True(GE_GameSettings.isCarOwned("police"));
		Assert.Equal(0, GE_GameSettings.numCoins);
		Ui.TapWait("gIconSelect");
		Assert.Equal("police", GE_GameSettings.selectedCar);

		Ui.TapWait("gIconBack");
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
		Ui.TapWait("gIconPlay");
		Assert.True(Ui.Shows("Police"));
		Ui.TapWait("gGKBanner");
		// The cast throws unless the race started with the police car selected above.
		GE_PoliceCar car = (GE_PoliceCar)GE_GameEngine.instance.activeCar;
		Assert.False(car.sirenFlareRed.activeSelf);
		// The siren is off at the start and must be on once the raw distance passes 2000, which
		// takes at most 3000 frames; two more frames let it switch on.
		Play.RunUntil(() => GE_GameEngine.instance.getPlayerDist() > 2000, 3000);
		Host.Frames(2);
		Assert.True(car.sirenFlareRed.activeSelf && car.sirenFlareBlue.activeSelf && car.sirenSound.isPlaying);
	}

	[Fact]
	public void TheStoreCarIsOwnedOnlyWhenTheStoreAnswersPaid()
	{
		Play.Start();
		// Opens the garage straight on the beetle's page. While the store has not answered paid,
		// its button stays the store icon.
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>("beetle");
		Host.Frames(30);
		Ui.TapWait("gIconStore");
		Assert.True(Ui.Shows("gIconStore"));

		Billing.SetPaidForTest("piggybank");
		// The finally block clears the paid flag even when an assertion fails.
		try {
			Ui.TapWait("gIconStore");
			Assert.True(Ui.Shows("gIconSelect"));
		} finally {
			Billing.SetPaidForTest("piggybank", false);
		}
	}

	// With the coin car owned and the free car's time over (trusted time from the server), the code car is the free car.
	[Fact]
	public void TheCodeCarIsClaimedAsTheFreeCar()
	{
		Server.Start(Server.ReadServerURL());
		Play.Start();
		GE_GameSettings.setCarOwned("police");
		// The free car's anchor is set a day back, so its waiting time is already over.
		MGLocalStorage.setString("freebieAnchor", System.DateTime.UtcNow.AddDays(-1).Ticks.ToString());
		// The claim depends on the server's trusted time, so the test waits up to 300 frames for
		// the timer to report ok.
		Assert.True(Play.RunUntil(() => GE_Timer.instance.statusOk(), 300));
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>("tractor");
		Host.Frames(30);
		Ui.TapWait("Free Car");
		Assert.True(GE_GameSettings.isCarOwned("tractor"));
	}

	[Fact]
	public void ACodeUnlocksItsCarAndAWrongOneShowsTheToast()
	{
		Play.Start();
		Ui.TapWait("gIconSettings");
		Ui.TapWait("Enter Code");
		// The typed word is the car's name, not its code, so only the invalid-code toast appears.
		Assert.Contains("toast: Invalid code", Host.Run("type tractor"));
		Assert.False(GE_GameSettings.isCarOwned("tractor"));

		Ui.TapWait("Enter Code");
		// The right code opens the garage on the tractor, already owned and ticked.
		Host.Run("type " + Scene.UnlockCode);
		Host.Frames(30);
		Assert.Equal("UI_Screen_CarSelect", Play.Screen());
		Assert.True(Ui.Shows("Tractor") && Ui.Shows("gIconTick"));
		Assert.True(GE_GameSettings.isCarOwned("tractor"));
	}

	// The cow is put just ahead on the car's line (the car drives straight untouched); the garage opened from
	// game over goes back to level select once, then to the main menu again.
	[Fact]
	public void HittingTheCowUnlocksTheTank()
	{
		Play.Start();
		// Raw total distance counts ten per display unit, so this opens the forest.
		GE_GameSettings.addToTotalDistance(GE_GameSettings.distanceRequiredForForest * 10);
		Ui.TapWait("gIconPlay");
		Ui.TapWait("gForestBanner");
		GE_PlayerCar car = GE_GameEngine.instance.activeCar;
		Transform cow = null;
		// Waits up to 6000 frames for a cow more than 30 ahead, looking only once gameplay has
		// begun.
		for (int i = 0; i < 6000 && cow == null; i++) {
			Host.Frames(1);
			// Collisions count once the intro is over.
			if (GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay)
				cow = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "achievement_cow" && t.position.z > car.transform.position.z + 30f);
		}
		// Moves the cow onto the car's x, 20 ahead, so the straight-driving car hits it.
		cow.position = new Vector3(car.transform.position.x, cow.position.y, car.transform.position.z + 20f);
		Assert.False(GE_GameSettings.hasHitCow);
		// activeCar compares equal to null once the crashed car is destroyed.
		Play.RunUntil(() => car == null, 1200);
		Assert.True(GE_GameSettings.hasHitCow);
		Play.RunUntil(() => Play.Screen() != "UI_Screen_Gameplay", 600);

		while (Play.Screen() != "UI_Screen_Gameover") Ui.TapWait(Play.Screen() == "UI_Screen_DoubleCoins" ? "gIconClose" : "gIconNext");
		Ui.TapWait("gIconCustomizeGameover");
		// Two pages on from where the garage opens lies the tank, which is now selectable.
		Ui.TapWait("gIconNext");
		Ui.TapWait("gIconNext");
		Assert.True(Ui.Shows("Tank") && Ui.Shows("gIconSelect"));
		Ui.TapWait("gIconBack");
		Assert.Equal("UI_Screen_LevelSelect", Play.Screen());
		// Play at level select opens the garage again; this time Back goes to the main menu.
		Ui.TapWait("gBtnPlay");
		Ui.TapWait("gIconBack");
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
	}
}
