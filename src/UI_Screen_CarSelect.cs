using UnityEngine;

/// <summary>
/// The garage: one car at a time (the one asked for, else the selected car), its name and its
/// state: owned (select it), for coins (buy), free (claim), store car (buy through the store) or
/// locked (special cars; a code car is bought, claimed or unlocked by its code). Next and previous
/// step through the loaded cars; back goes to the class given to setBackClass (the main menu by default).
/// </summary>
public class UI_Screen_CarSelect : UI_Screen_Thumbdrift_Base
{
	static System.Action _openBackScreen = openMainMenu;

	int _carIndex = 0;

	public static void setBackClass<T>() where T : MGUIScreenBase
	{
		_openBackScreen = delegate { MGMenuSystem.instance.openUIScreen<T>(string.Empty); };
	}

	static void openMainMenu()
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>(string.Empty);
	}

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		createBackBtn();

		// The car asked for (a car id as the custom input), else the selected car.
		string carID = readCustomInputVal();
		if (string.IsNullOrEmpty(carID))
			carID = GE_GameSettings.selectedCar;
		_carIndex = Mathf.Max(0, GE_Assets.instance.loadedCarsList.FindIndex(c => c.carDataID == carID));
		GE_PlayerCar carData = GE_Assets.instance.loadedCarsList[_carIndex];

		// Shown as level select shows its car: on the car layer, seen by its own camera.
		GE_PlayerCar car = createObj<GE_PlayerCar>(carData.transform);
		MGTools.recursiveLayerChange(car.transform, "carUI");
		Destroy(car.gameObject.GetComponent<GE_InvisCollider>());
		car.isInUI = true;
		car.y = 150f;
		car.z = -210f;
		car.s = 60f;
		car.ry = 2.3f;
		car.rx = 0.01f;
		car.basePivot.transform.localPosition = Vector3.zero;

		MGBaseObject carCam = createObj(GE_Assets.instance.carCam);
		carCam.z = -1130f;
		carCam.y = car.y + 150f;
		carCam.transform.LookAt(car.transform);
		carCam.gameObject.GetComponent<Camera>().fieldOfView = 60f;

		createCoinCount(GE_GameSettings.numCoins.ToString("n0"), rightBorder - 200f);

		MGTextField carName = createText(carData.carDisplayName, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 64);
		carName.rz = 0f;
		carName.y = car.y - 250f;

		MGButton prevBtn = createButtonSprite("gIconPrev", handlePrev, string.Empty);
		prevBtn.x = leftBorder + prevBtn.w2 + 30f;
		prevBtn.y = car.y;

		MGButton nextBtn = createButtonSprite("gIconNext", handleNext, string.Empty);
		nextBtn.x = rightBorder - nextBtn.w2 - 30f;
		nextBtn.y = car.y;

		float actionY = carName.y - 220f;
		if (carData.isOwned)
		{
			// The selected car shows a tick, another owned car a select button.
			if (GE_GameSettings.selectedCar == carData.carDataID)
				createSprite("gIconTick").y = actionY;
			else
				createButtonSprite("gIconSelect", handleSelect, string.Empty).y = actionY;
		}
		else if (carData.unlockedViaIAP)
		{
			createButtonSprite("gIconStore", handleStore, string.Empty).y = actionY;
		}
		else if (carData.specialUnlockID != string.Empty)
		{
			createSprite("gLockIcon").y = actionY;
		}
		else if (GE_GameSettings.freebieAvailable && GE_Timer.instance.statusOk())
		{
			MGTextField.defaultFont = GE_Assets.instance.font_DINAlternateBold;
			MGButton claimBtn = createLabeledButtonSprite(GE_CopyDeck.FreeCar, "gRectangleBtn", handleClaim, string.Empty, -1);
			claimBtn.label.rz = 0;
			claimBtn.y = actionY;
			MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI;
		}
		else
		{
			// The price, and a buy button that does nothing while the balance is short.
			MGTextField price = createText(GE_GameSettings.carCost.ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, GE_GameSettings.numCoins >= GE_GameSettings.carCost ? Color.white : Color.grey, GE_Assets.instance.englishFont, 72);
			price.rz = 0f;
			price.y = actionY + 20f;
			MGBaseObject priceIcon = createSprite("gCoinIcon");
			priceIcon.s = 0.35f;
			priceIcon.x = price.x - price.w2 - priceIcon.w2 - 10f;
			priceIcon.y = price.y;
			MGButton buyBtn = createButtonSprite("gIconBuy", handleBuy, string.Empty);
			buyBtn.y = price.y - price.h2 - buyBtn.h2 - 30f;
		}
	}

	public override void closeScreen()
	{
		base.closeScreen();
		MGIAP.TransactionComplete -= purchaseCallback;
	}

	// Rebuilds the screen showing that car.
	void showCar(int index)
	{
		int count = GE_Assets.instance.loadedCarsList.Count;
		setCustomInputVal(GE_Assets.instance.loadedCarsList[(index + count) % count].carDataID);
		closeScreen();
		openScreen();
	}

	void handlePrev(MGUIInteraction uii)
	{
		showCar(_carIndex - 1);
	}

	void handleNext(MGUIInteraction uii)
	{
		showCar(_carIndex + 1);
	}

	void handleSelect(MGUIInteraction uii)
	{
		GE_GameSettings.selectedCar = GE_Assets.instance.loadedCarsList[_carIndex].carDataID;
		showCar(_carIndex);
	}

	void handleBuy(MGUIInteraction uii)
	{
		GE_PlayerCar carData = GE_Assets.instance.loadedCarsList[_carIndex];
		int cost = GE_GameSettings.carCost;
		if (!GE_GameSettings.spendCoins(cost))
			return;

		GE_GameSettings.setCarOwned(carData.carDataID);
		GE_Analytics.PurchaseCarWithCoins(carData.carDisplayName, GE_GameSettings.numCarsOwned);
		GE_Analytics.SpendCoins(cost, carData.carDataID);
		showCar(_carIndex);
	}

	void handleClaim(MGUIInteraction uii)
	{
		GE_GameSettings.setCarOwned(GE_Assets.instance.loadedCarsList[_carIndex].carDataID);
		GE_GameSettings.resetFreebieAnchorPoint();
		GE_Analytics.ClaimFreeCar(GE_GameSettings.numCarsOwned);
		showCar(_carIndex);
	}

	void handleStore(MGUIInteraction uii)
	{
		MGIAP.TransactionComplete -= purchaseCallback;
		MGIAP.TransactionComplete += purchaseCallback;
		MGIAP.purchaseItem(GE_Assets.instance.loadedCarsList[_carIndex].getProductID());
	}

	void purchaseCallback(IAP_GENERIC_STATE state, string productID)
	{
		MGIAP.TransactionComplete -= purchaseCallback;
		if (state == IAP_GENERIC_STATE.succeeded)
		{
			GE_GameSettings.setItemPurchaseded(productID);
			GE_Analytics.PurchaseCarWithIAP(GE_Assets.instance.loadedCarsList[_carIndex].carDisplayName, GE_GameSettings.numCarsOwned);
			showCar(_carIndex);
		}
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		System.Action open = _openBackScreen;
		_openBackScreen = openMainMenu;
		open();
	}
}
