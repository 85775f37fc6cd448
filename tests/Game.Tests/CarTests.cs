// Issue 10: the garage (buying, selecting, store, code and special cars) and the car variants, through the game.
using System.Linq;
using UnityEngine;
using Xunit;

// Finds and taps shown objects of the open screen by sprite name or text (the nth such), then lets the screen settle.
public static class Ui
{
	static MGBaseObject[] shown()
	{
		return MGMenuSystem.instance.getCurrentScreen().GetComponentsInChildren<MGBaseObject>().Where(o => o.isShown()).ToArray();
	}

	static bool named(MGBaseObject o, string name)
	{
		return o.spriteName == name || (o as MGTextField)?.uText?.text == name;
	}

	public static bool Shows(string name) { return shown().Any(o => named(o, name)); }

	// The text made right after the given caption (a settings row's value).
	public static string After(string caption)
	{
		string[] texts = shown().OfType<MGTextField>().Select(t => t.uText.text).ToArray();
		return texts[System.Array.IndexOf(texts, caption) + 1];
	}

	public static Vector3 Pixel(string name, int nth = 0)
	{
		return MGMenuSystem.instance.uiCam.WorldToScreenPoint(shown().Where(o => named(o, name)).ElementAt(nth).transform.position);
	}

	public static string Tap(string name, int nth = 0)
	{
		Vector3 p = Pixel(name, nth);
		return Host.Run("tap " + p.x + " " + p.y) + Host.Run("frames 30");
	}
}

public class CarTests
{
	[Fact]
	public void BuyingNeedsThePriceThenTheBoughtCarIsSelectedAndRaces()
	{
		Play.Start();
		Ui.Tap("gIconPlay");
		Ui.Tap("gBtnPlay");
		Assert.Equal("UI_Screen_CarSelect", Play.Screen());
		Assert.True(Ui.Shows("Classic") && Ui.Shows("gIconTick"));

		GE_GameSettings.addCoins(GE_GameSettings.carCost - 1);
		Ui.Tap("gIconNext");
		Assert.True(Ui.Shows("Police") && Ui.Shows("500"));
		Ui.Tap("gIconBuy");
		Assert.False(GE_GameSettings.isCarOwned("police"));
		Assert.Equal(499, GE_GameSettings.numCoins);

		GE_GameSettings.addCoins(1);
		Ui.Tap("gIconBuy");
		Assert.True(GE_GameSettings.isCarOwned("police"));
		Assert.Equal(0, GE_GameSettings.numCoins);
		Ui.Tap("gIconSelect");
		Assert.Equal("police", GE_GameSettings.selectedCar);

		Ui.Tap("gIconBack");
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
		Ui.Tap("gIconPlay");
		Assert.True(Ui.Shows("Police"));
		Ui.Tap("gGKBanner");
		GE_PoliceCar car = (GE_PoliceCar)GE_GameEngine.instance.activeCar;
		Assert.False(car.sirenFlareRed.activeSelf);
		for (int i = 0; i < 3000 && GE_GameEngine.instance.getPlayerDist() <= 2000; i++) Host.Frames(1);
		Host.Frames(2);
		Assert.True(car.sirenFlareRed.activeSelf && car.sirenFlareBlue.activeSelf);
	}

	[Fact]
	public void TheStoreCarIsOwnedOnlyWhenTheStoreAnswersPaid()
	{
		Play.Start();
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>("beetle");
		Host.Frames(30);
		Ui.Tap("gIconStore");
		Assert.True(Ui.Shows("gIconStore"));

		Billing.SetPaidForTest("piggybank");
		try {
			Ui.Tap("gIconStore");
			Assert.True(Ui.Shows("gIconSelect"));
		} finally {
			Billing.SetPaidForTest("piggybank", false);
		}
	}

	[Fact]
	public void ACodeUnlocksItsCarAndAWrongOneShowsTheToast()
	{
		Play.Start();
		Ui.Tap("gIconSettings");
		Ui.Tap("Enter Code");
		Assert.Contains("toast: Invalid code", Host.Run("type tractor"));
		Assert.False(GE_GameSettings.isCarOwned("tractor"));

		Ui.Tap("Enter Code");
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
		GE_GameSettings.addToTotalDistance(GE_GameSettings.distanceRequiredForForest * 10);
		Ui.Tap("gIconPlay");
		Ui.Tap("gForestBanner");
		GE_PlayerCar car = GE_GameEngine.instance.activeCar;
		Transform cow = null;
		for (int i = 0; i < 6000 && cow == null; i++) {
			Host.Frames(1);
			// Collisions count once the intro is over.
			if (GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay)
				cow = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "achievement_cow" && t.position.z > car.transform.position.z + 30f);
		}
		cow.position = new Vector3(car.transform.position.x, cow.position.y, car.transform.position.z + 20f);
		Assert.False(GE_GameSettings.hasHitCow);
		for (int i = 0; i < 1200 && car != null; i++) Host.Frames(1);
		Assert.True(GE_GameSettings.hasHitCow);
		for (int i = 0; i < 600 && Play.Screen() == "UI_Screen_Gameplay"; i++) Host.Frames(1);

		while (Play.Screen() != "UI_Screen_Gameover") Ui.Tap(Play.Screen() == "UI_Screen_DoubleCoins" ? "gIconClose" : "gIconNext");
		Ui.Tap("gIconCustomizeGameover");
		Ui.Tap("gIconNext");
		Ui.Tap("gIconNext");
		Assert.True(Ui.Shows("Tank") && Ui.Shows("gIconSelect"));
		Ui.Tap("gIconBack");
		Assert.Equal("UI_Screen_LevelSelect", Play.Screen());
		Ui.Tap("gBtnPlay");
		Ui.Tap("gIconBack");
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
	}
}
