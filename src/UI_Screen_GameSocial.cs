/*
 * Builds a stats and social screen: a staggered grid of career stats, achievement and leaderboard
 * buttons, a sign-in toggle, and a 3D model of the most-used car with its odometer.
 * createScreenArrangement lays all of this out, and RefreshSocialItems then syncs the login label
 * and the visibility of both buttons with MGGameServices.isReady. That refresh runs at the end of
 * layout, on open, on layout refresh, on each OnSignedIn event and after each social-button click.
 * openScreen subscribes to OnSignedIn and closeScreen unsubscribes, so the two calls must stay
 * paired.
 */
using UnityEngine;
using System.Collections;

public class UI_Screen_GameSocial : UI_Screen_Thumbdrift_Base {
	MGButton _btnGamesSocial;
	MGButton _btnAchievements;
	MGButton _btnLeaderboards;
	MGTextField _txtLogin;

	protected override void createScreenArrangement() {
		base.createScreenArrangement();

		createBackBtn();

		float bx, by, bz; bx = 0.0f; by = 500; bz = -2;

		// Stats sit in two columns, 200 units left and right of bx.
		float skewCenter = 200;

		float lineSep = 190;

		Vector3 valPos = new Vector3( 0, -50, bz );

		// Rows are lineSep apart and staggered by .38 of a row: with by 500, row one puts the left
		// stat at 427.8 and the right at 500, while row two puts the left at 215 and the right at
		// 287.2. The shown count is getMissionNum() minus one, so mission 5 reads "4/max".
		CreateStat( GE_CopyDeck.MissionsComplete, (GE_GameSettings.getMissionNum()- 1) + "/" + GE_GameSettings.maxMissions, new Vector3( bx - skewCenter, by - lineSep * (.38f), bz ), valPos );
		CreateStat( GE_CopyDeck.MissionsSkipped, (GE_GameSettings.missionsSkipped + ""), new Vector3( bx + skewCenter, by, bz ), valPos );

		CreateStat( GE_CopyDeck.TotalDist, GE_GameSettings.totalDistanceAdjusted.ToString( "N0" ), new Vector3( bx - skewCenter, by - lineSep * 1.5f, bz ), valPos );
		CreateStat( GE_CopyDeck.TotalCrashes, GE_GameSettings.totalDeaths.ToString( "N0" ), new Vector3( bx + skewCenter, by - lineSep * 1.5f + lineSep * .38f, bz ), valPos );
		
		CreateStat( GE_CopyDeck.TotalCoins, GE_GameSettings.totalCoinsAllTime.ToString( "N0" ), new Vector3( bx - skewCenter, by - lineSep * 2.5f, bz ), valPos );
		// Mathf.Max keeps the divisor at least 1, so with no crashes the average equals the total
		// distance instead of dividing by zero.
		CreateStat( GE_CopyDeck.Average, (GE_GameSettings.totalDistanceAdjusted / Mathf.Max( GE_GameSettings.totalDeaths, 1) ).ToString( "N0" ), new Vector3( bx + skewCenter, by - lineSep * 2.5f + lineSep * .38f, bz ), valPos );

		// defaultFont is static and applies to text created after it, so it is switched back at
		// the social button below.
		MGTextField.defaultFont = GE_Assets.instance.font_DINAlternateBold;

		_btnAchievements = createLabeledButtonSprite( GE_CopyDeck.ScreenTitle_Achievements, "gRectangleBtn", handleAchievements );
		_btnAchievements.s = 1;
		_btnAchievements.label.rz = 0;
		// With by 500 this is 500 - 712.5 - h2 + 50, putting the button three and three-quarter
		// rows under the top row.
		_btnAchievements.y = by - lineSep * 3.75f - _btnAchievements.h2 + 50;
		
		// Only in landscape are the buttons pushed to the right border, 20 units in; portrait
		// keeps the default x.
		if( Screen.width > Screen.height ){
			_btnAchievements.x = MGUIScreenBase.rightBorder - _btnAchievements.w2 - 20;
		}
		
		ScaleTextFitObject( _btnAchievements.label, _btnAchievements, 0.9f, 0.95f);
		// The label is shifted right by a tenth of the button width to clear the icon placed 35%
		// left of center.
		_btnAchievements.label.x = _btnAchievements.x +  _btnAchievements.w * 0.1f;

		MGBaseObject iconAchievements = createSprite( "gIconAchievement" );
		iconAchievements.x = _btnAchievements.x - _btnAchievements.w * 0.35f;
		iconAchievements.y = _btnAchievements.y - iconAchievements.h2 * 0;
		iconAchievements.s = 0.9f;
		// SetParent keeps the world position just set, so the icon stays beside the button.
		iconAchievements.transform.SetParent( _btnAchievements.transform );

		_btnLeaderboards = createLabeledButtonSprite( GE_CopyDeck.ScreenTitle_Leaderboards, "gRectangleBtn", handleLeaderboards );
		_btnLeaderboards.s = 1;
		_btnLeaderboards.label.rz = 0;
		// Stacks below the achievements button with a 50-unit gap.
		_btnLeaderboards.y = _btnAchievements.y - 50 - _btnAchievements.h;

		if( Screen.width > Screen.height ){
			_btnLeaderboards.x = MGUIScreenBase.rightBorder - _btnLeaderboards.w2 - 20;
		}

		ScaleTextFitObject( _btnLeaderboards.label, _btnLeaderboards, 0.9f, 0.95f);
		_btnLeaderboards.label.x = _btnLeaderboards.x +  _btnLeaderboards.w * 0.1f;

		MGBaseObject iconLeaderboard = createSprite( "gIconLeaderboard" );
		iconLeaderboard.x = _btnLeaderboards.x - _btnLeaderboards.w * 0.35f;
		iconLeaderboard.y = _btnLeaderboards.y - iconLeaderboard.h2 * 0.1f;
		iconLeaderboard.s = 0.9f;
		iconLeaderboard.transform.SetParent( _btnLeaderboards.transform );

		MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI;

		_btnGamesSocial = createButtonSprite( "gBtnGameSocial", handleGamesSocialClicked );
		_btnGamesSocial.x = MGUIScreenBase.leftBorder + _btnGamesSocial.w + 50;
		_btnGamesSocial.y = MGUIScreenBase.bottomBorder + _btnGamesSocial.h + 30;

		_txtLogin = createText( MGGameServices.isReady?GE_CopyDeck.Logout:GE_CopyDeck.Login, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige );
		_txtLogin.x = _btnGamesSocial.x;
		_txtLogin.y = _btnGamesSocial.y - _btnGamesSocial.h2 - _txtLogin.h2;
		_txtLogin.transform.SetParent( _btnGamesSocial.transform );

		Transform mostUsedCar = null;

		Debug.Log ( "GE_GameSettings.getMostUsedCar(): " + GE_GameSettings.getMostUsedCar() );

		// The model and odometer appear only if a most-used car exists and its ID is in
		// loadedCars.
		if( GE_GameSettings.getMostUsedCar() != null && GE_Assets.instance.loadedCars.ContainsKey( GE_GameSettings.getMostUsedCar().carDataID )){
			mostUsedCar = GE_Assets.instance.loadedCars[ GE_GameSettings.getMostUsedCar().carDataID ].transform;
		}

		if( mostUsedCar != null ){
			
			GE_PlayerCar car = createObj<GE_PlayerCar>( mostUsedCar );
			setObjectInteraction( car, handleCarClicked );
			GE_InvisCollider invisCollider = car.gameObject.GetComponent<GE_InvisCollider>();
			
			// Unity's Destroy removes the component at the end of the frame, not immediately.
			Destroy( invisCollider );
			
			car.isInUI = true;
			
			car.x = MGUIScreenBase.rightBorder - 180;
			car.y = MGUIScreenBase.bottomBorder + 185;
			car.z = -80;
			
			car.s = 65;
			
			car.transform.rotation = Quaternion.Euler( new Vector3( 5, 225, 5 ) );
			
			
			car.basePivot.transform.localPosition = Vector3.zero;
			
			// The layer change walks every child, so the whole model renders on the MGUI layer.
			MGTools.recursiveLayerChange( car.transform, "MGUI" );
		
			if( GE_GameSettings.getMostUsedCar() != null  ){
				// Shows a tenth of this car's all-time distance.
				MGTextField odometerText = createText( ( GE_GameSettings.getDistanceAllTime(GE_GameSettings.getMostUsedCar().carDataID) / 10 ).ToString(), MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige, GE_Assets.instance.englishFont, 36 );
				odometerText.x = car.x;
				odometerText.y = _txtLogin.y;

				MGBaseObject odometerSprite = createSprite( "gIconOdometer" );
				odometerSprite.s = 0.3f;
				odometerSprite.x = odometerText.x - odometerSprite.w + 20;
				odometerSprite.y = odometerText.y - odometerSprite.h2/2;
			}
		}

		RefreshSocialItems();
	}

	void handleCarClicked( MGUIInteraction uii ){
		// Opens car select with the most-used car's ID.
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>( GE_GameSettings.getMostUsedCar().carDataID );
	}
	
	public override void openScreen(){
		base.openScreen();
		RefreshSocialItems();
		MGGameServices.OnSignedIn += RefreshSocialItems;
	}

	public override void closeScreen(){
		base.closeScreen();
		// Each open adds a handler, so without this removal handlers would stack across opens.
		MGGameServices.OnSignedIn -= RefreshSocialItems;
	}

	public override void refreshLayout(){
		base.refreshLayout();
		RefreshSocialItems();
	}

	/// <summary>
	/// The label may still show the old state until WaitThenRefresh reopens the screen.
	/// </summary>
	void ToggleSocialLoginLogout(){
		MGGameServices.ToggleLogin();
		StartCoroutine( WaitThenRefresh() );
	}

	void RefreshSocialItems(){
		_txtLogin.uText.text = MGGameServices.isReady?GE_CopyDeck.Logout:GE_CopyDeck.Login;
		_btnAchievements.visible = MGGameServices.isReady;
		_btnLeaderboards.visible = MGGameServices.isReady;
	}

	IEnumerator WaitThenRefresh(){
		// Closing and reopening after 0.45 seconds resubscribes to OnSignedIn and refreshes with
		// the new sign-in state.
		closeScreen();
		yield return new WaitForSeconds( 0.45f );
		openScreen();
	}
	
	void ShowLeaderboards(){
		Debug.Log ("Show Leaderboards");
		MGGameServices.ShowLeaderboards();
	}
	
	void ShowAchievements(){
		Debug.Log ("Show achievements");
		MGGameServices.ShowAchievemnts();
	}

	void handleLeaderboards( MGUIInteraction uii ){
		ShowLeaderboards();
	}
	
	void handleAchievements( MGUIInteraction uii ){
		ShowAchievements();
	}

	void handleGamesSocialClicked( MGUIInteraction uii ){
		if(MGGameServices.isReady ){
			// Signing out through this button turns off automatic Google Play login.
			GE_GameSettings.autoLoginGooglePlay = false;
			Debug.Log ( "AUTO LOGIN DISABLED" );
		}
		
		ToggleSocialLoginLogout();

		RefreshSocialItems();
	}

	/// <summary>
	/// Puts a gold label at pos and a size-72 value at pos plus valPos, then scales the value's
	/// rect 2.5 times on both axes.
	/// </summary>
	private void CreateStat( string text, string val, Vector3 pos, Vector3 valPos ){
		MGTextField stat = createText( text, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold );
		stat.transform.position = pos;
		
		MGTextField v = createText( val, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige, GE_Assets.instance.englishFont, 72 );
		v.transform.position = pos + valPos;
		v.GetComponent<RectTransform>().sizeDelta = Vector2.Scale( v.GetComponent<RectTransform>().sizeDelta, Vector2.one * 2.5f );
	}

	/// <summary>
	/// Adds nothing beyond the base Update.
	/// </summary>
	public override void Update(){
		base.Update();
	}
}
