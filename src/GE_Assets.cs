/*
 * Holds inspector-assigned colours, shaders, fonts and prefab references, and loads sprite
 * atlases, sounds and car prefabs at startup. init must run first: it sets the static instance,
 * creates the atlas and bitmap font loaders, and loads the preloader sheet. loadMainAssets later
 * loads the remaining sheets and sounds, collects the car prefabs under cars/ that carry a
 * GE_PlayerCar, sorts them by sortOrder and indexes them by carDataID. Font lookups pick the entry
 * for a language from a list and fall back to English; the two font properties cache their result
 * until GE_GameSettings.chosenLanguage changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class GE_Assets:MonoBehaviour
{
	//=====================================================
	// Singleton
	//=====================================================
	private static GE_Assets _instance;


    [Header("Colors"), Space(10)]
    public Color color_UI_beige;
	public Color color_UI_gold;
    public Color color_UI_darkGrey;
    public Color citySkyColor;
	public Transform engineSound;
	public Material mat_black;
	
	public Material mat_ground_grass;
	public Material mat_ground_concrete;
	public Shader fanfareShader;

    [Header("Object Fog Shaders (low, medium, high quality)"), Space(10)]
    public Shader unlitShader;
	public Shader mediumShader;
	public List<Shader> standardCurvedFogShaders;
	



    /// <summary>
    /// Pairs a font with the language it serves; being Serializable lets Unity show and edit lists
    /// of these in the inspector.
    /// </summary>
    [System.Serializable]
    public class LocalisedFont
    {
        public Font font;
        public DTranslation.eLanguage lang;
    }

    [Header("Fonts"), Space(10)]
    public Font comboFont;
	
	//roboto fonts
	private DTranslation.eLanguage lastLoadedFontLanguage_roboto;
	/// <summary>
	/// Cached result of font_robotoCondensedBI; while it is null the next read looks the font up
	/// again, so the first read always does a lookup.
	/// </summary>
	private Font chosenfont_roboto;

    /// <summary>
    /// Redoes the lookup only when the chosen language differs from the one cached or the cache is
    /// empty, otherwise returns the cached font. With no entry for the language it uses the English
    /// entry, so fonts_roboto must hold an English entry or the read fails.
    /// </summary>
    public Font font_robotoCondensedBI
	{
		get{
		
			if(lastLoadedFontLanguage_roboto != GE_GameSettings.chosenLanguage || chosenfont_roboto == null)
			{
				//chceck everything is good
				lastLoadedFontLanguage_roboto = GE_GameSettings.chosenLanguage;

                LocalisedFont checkFont = fonts_roboto.Find(r => r.lang == GE_GameSettings.chosenLanguage);

				if(checkFont != null)
				{
					chosenfont_roboto = checkFont.font;
				}
				else
				{
                    //set to english
                    checkFont = fonts_roboto.Find(r => r.lang == DTranslation.eLanguage.en);
                    chosenfont_roboto = checkFont.font;

				}

				// Returns the same font just stored in chosenfont_roboto.
				return checkFont.font;
			}
			else
			{
				return chosenfont_roboto;
			}
		}
	}

	public Font GetFont_roboto(DTranslation.eLanguage lang)
	{
		return GetFont(lang, fonts_roboto);
	}
	


	//DIN fonts
	private DTranslation.eLanguage lastLoadedFontLanguage_DIN;
	private Font chosenfont_DIN;

	/// <summary>
	/// Same caching and English fallback as font_robotoCondensedBI, applied to fonts_DIN with its
	/// own cache fields.
	/// </summary>
	public Font font_DINAlternateBold
	{
		get{
			
			if(lastLoadedFontLanguage_DIN != GE_GameSettings.chosenLanguage || chosenfont_DIN == null)
			{
				//chceck everything is good
				lastLoadedFontLanguage_DIN = GE_GameSettings.chosenLanguage;
				
				LocalisedFont checkFont = fonts_DIN.Find(r => r.lang == GE_GameSettings.chosenLanguage);
				
				if(checkFont != null)
				{
					chosenfont_DIN = checkFont.font;
				}
				else
				{
					//set to english
					checkFont = fonts_DIN.Find(r => r.lang == DTranslation.eLanguage.en);
					chosenfont_DIN = checkFont.font;
					
				}
				
				return checkFont.font;
			}
			else
			{
				return chosenfont_DIN;
			}
		}
	}
	
	public Font GetFont_DIN(DTranslation.eLanguage lang)
	{
		return GetFont(lang, fonts_DIN);
	}

	/// <summary>
	/// Uncached lookup for any language, without touching the cached fonts. If fontList has no
	/// entry for lang it returns the English font, and it needs an English entry to exist.
	/// </summary>
	private Font GetFont(DTranslation.eLanguage lang, List<LocalisedFont> fontList)
	{
		LocalisedFont checkFont = fontList.Find(r => r.lang == lang);
		
		if(checkFont == null)
		{
			checkFont = fontList.Find(r => r.lang == DTranslation.eLanguage.en);
		}
		
		return checkFont.font;
	}

	/// <summary>
	/// Reading both properties brings their caches up to date with the current language, so later
	/// reads return the matching fonts without a lookup.
	/// </summary>
	public void RefreshFonts()
	{
		Font fontRef = font_robotoCondensedBI;
		fontRef = font_DINAlternateBold;

		if (fontRef)
		{
		}
	}

    
	public List<LocalisedFont> fonts_roboto;
    public List<LocalisedFont> fonts_DIN;


    /// <summary>
    /// Always the English DIN font, whatever language is chosen; it searches the list on every
    /// read.
    /// </summary>
    public Font englishFont
    {
        get { return fonts_DIN.Find(r => r.lang == DTranslation.eLanguage.en).font; }
    }

	/// <summary>
	/// Compares by font name against the DIN and roboto fonts for lang, each with the English
	/// fallback. For example, if lang has no roboto entry, a chosen English roboto font counts as a
	/// match.
	/// </summary>
	public bool DoesFontMatch(Font chosenFont, DTranslation.eLanguage lang)
	{
		return (chosenFont.name == GetFont_DIN(lang).name || chosenFont.name == GetFont_roboto(lang).name);
	}
	
	public Transform defaultCar;
	public List<Transform> driftSmoke;
	[Header("Core Prefabs"), Space(10)]
	public Transform engineTransform;
	public Transform menuTransform;
	
	[Header("General Prefabs"), Space(10)]
	public Transform carCam;
	public Transform carBoom;
	public Transform carBoom_retro;
	public Transform skidLine;
	public Transform fanfareFlare;
	public Transform coin;
	public Transform bigGround_forest;
	public Transform bigGround_gymkhana;
	public Transform bigGround_city;
	public Transform bigGround_ice;
	public Transform bigGround_desert;

	public Transform shrap;
	public Transform dynamicBarrier;
	
	public Transform driver_ragdoll;

    [Header("Trackpiece Prefabs"), Space(10)]
    public Transform roadPiece_straight;
	public Transform roadPiece_straightLong;
	public Transform roadPiece_straightLongEasy;
	public Transform roadPiece_straight_boulders;
	public Transform roadPiece_straight_cow;

	public Transform roadPiece_t10;
	public Transform roadPiece_t20;
	public Transform roadPiece_t30;
	public Transform roadPiece_t60;
	public Transform roadPiece_t60Hard;
	public Transform roadPiece_t60Superhard;
	
	public Transform roadPiece_m10;
	public Transform roadPiece_m20;
	public Transform roadPiece_m30;
	public Transform roadPiece_m60;
	public Transform roadPiece_m60Hard;
	public Transform roadPiece_m60SuperHard;
	
	public Transform roadPiece_t10_easy;
	public Transform roadPiece_t20_easy;
	public Transform roadPiece_t30_easy;
	
	public Transform roadPiece_m10_easy;
	public Transform roadPiece_m20_easy;
	public Transform roadPiece_m30_easy;
	
	public Transform roadPiece_longA;
	public Transform roadPiece_longB;
	public Transform roadPiece_longB_flip;
	public Transform roadPiece_longC;

	public Transform forest_frontCap;
	
	public Transform drift_straight;
	public Transform drift_straightLong;
	public Transform drift_containerDodgeA;
	
	public Transform drift_L90;
	public Transform drift_R90;
	
	public Transform drift_wideLeft;
	public Transform drift_wideRight;
	public Transform drift_chicaneLeft;
	
	public Transform drift_megaTwist;
	public Transform drift_miniTwist;
	
	public Transform drift_frontCap;

	public Transform drift_chicaneLeftHard;
	public Transform drift_M90Hard;
	public Transform drift_T90Hard;
	public Transform drift_MegaTwistHard;
	public Transform drift_straightLongMinigap;

	public Transform city_straight;
	public Transform city_straightDouble;
	
	public Transform city_squareTurnRight;
	public Transform city_squareTurnLeft;
	public Transform city_squareTurnHugeLeft;
	
	public Transform city_diagonalTurnLeft;
	public Transform city_diagonalTurnRight;
	
	public Transform city_diagonalTurnLeftOverpass;
	public Transform city_diagonalTurnRightOverpass;
	
	public Transform city_tunnelL;
	public Transform city_tunnelR;
	public Transform city_overpass;
	
	public Transform city_boomGatesA;
	public Transform city_boomGatesB;
	
	public Transform city_frontCap;

	public Transform city_tunnelStraight;
	public Transform city_straightHalfBlock;
	public Transform city_straightSqueeze;

	public Transform city_bigDrift;
	public Transform city_bigDriftB;
	public Transform city_bigDriftHard;
	public Transform city_bigDriftBHard;
	
	public Transform ice_start;
	public Transform ice_straight;
	public Transform ice_straightB;
	public Transform ice_straightBhard;
	public Transform ice_straightC;
	
	public Transform ice_leftA;
	public Transform ice_leftB;
	public Transform ice_leftC;
	public Transform ice_leftChard;
	
	public Transform ice_rightA;
	public Transform ice_rightAhard;
	public Transform ice_rightB;
	public Transform ice_rightC;
	public Transform ice_rightChard;
	
	public Transform ice_frontCap;

	public Transform desertTrack_start;
	public Transform desertTrack_A;
	public Transform desertTrack_B;
	public Transform desertTrack_C;
	public Transform desertTrack_D;
	public Transform desertTrack_E;
	public Transform desertTrack_F;
	public Transform desertTrack_G;

	public Transform tutorial_straight;
	public Transform tutorial_straight_tcones;
	public Transform tutorial_t10;
	public Transform tutorial_t20;
	public Transform tutorial_m10;
	public Transform tutorial_m20;
	public Transform tutorial_turnTrainer;
	public Transform tutorial_frontCap;
	
	
	
	//main asset data
	private bool _hasLoadedMainAssets = false;
	

	/// <summary>
	/// Empty until loadMainAssets runs. Sorting there replaces this list with a new one, so a list
	/// reference taken before loading completes stays unsorted.
	/// </summary>
	private List<GE_PlayerCar> _loadedCars = new List<GE_PlayerCar>();
	public List<GE_PlayerCar> loadedCarsList
	{
		get{ return _loadedCars; }
	}


	/// <summary>
	/// Built from the sorted car list and keyed by each car's carDataID.
	/// </summary>
	private Dictionary<string, GE_PlayerCar> _loadedCarsDictionary = new Dictionary<string, GE_PlayerCar>();
	public Dictionary<string, GE_PlayerCar> loadedCars
	{
		get{ return _loadedCarsDictionary; }
	}
	

	public static GE_Assets instance
	{
		get{ return _instance; }
	}


	 
	/// <summary>
	/// Must run before anything reads instance, which stays null until this assigns it. The
	/// preloader sheet is the only atlas loaded here.
	/// </summary>
	public void init()
	{
		_instance = this;
		
		//initialise MG
		new MGAtlasLoader();
		new MGBitmapFontLoader();
		
		MGTextField.defaultColor = Color.white;
		
		//load first atlas for preloading country screen
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_preloader");
	}
	
	

	/// <summary>
	/// Later calls return at once, so cars are not added to the list and dictionary twice. The flag
	/// is set only after every step has finished.
	/// </summary>
	public void loadMainAssets()
	{
		if(_hasLoadedMainAssets)
		{
			return;
		}
		
		
		//load remaining atlases
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_bg", Shader.Find("MG/MGBasic_VColor_TexOverexpose"));
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_title", Shader.Find("MG/MGBasic_VColor_TexOverexpose"));
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_menu", Shader.Find("MG/MGBasic_VColor_TexOverexpose"));
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_dm",  Shader.Find("MG/MGBasic_VColor_TexOverexpose"));
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_levelSelect", Shader.Find("MG/MGBasic_VColor_TexOverexpose"));
		
		MGAtlasLoader.loadSheet("spritesheets/","sheet_gp_01");
		
		MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_titleB");

        MGAtlasLoader.loadSheet("spritesheets/","sheet_tutorial");

        MGAtlasLoader.loadSheet("spritesheets/","sheet_ui_sponsorLogos");


        MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_largeThings");

        //sfx
        MGSoundManager.instance.loadSoundsInFolder("sound");


        //cars
        Transform[] playerCarPrefabs = Resources.LoadAll<Transform>("cars/");

		// Prefabs without a GE_PlayerCar component are skipped.
		foreach(Transform prefab in playerCarPrefabs)
		{
			GE_PlayerCar carScript = prefab.GetComponent<GE_PlayerCar>();

			if(carScript != null)
			{
				_loadedCars.Add(carScript);
			}
		}

		//order by sortOrder
		_loadedCars = _loadedCars.OrderBy(x => x.sortOrder).ToList();

		// OrderBy is stable, so cars with equal sortOrder keep their load order. Dictionary.Add
		// throws if two cars share a carDataID.
		foreach(GE_PlayerCar carScript in _loadedCars)
		{
			_loadedCarsDictionary.Add(carScript.carDataID, carScript);
		}
		
		_hasLoadedMainAssets = true;
	}
		
		
		
	/// <summary>
	/// Counts cars that are not owned, not unlocked through a purchase, and whose specialUnlockID
	/// equals string.Empty. For example, with five cars of which two are owned, one is unlocked via
	/// IAP and one has a special ID, the result is 1. A car with a null specialUnlockID is not
	/// counted, because null does not equal string.Empty.
	/// </summary>
	public int getNumNormalLockedCars()
	{
		int count = 0;

		foreach(GE_PlayerCar carScript in _loadedCars)
		{
			if(!carScript.isOwned && !carScript.unlockedViaIAP && carScript.specialUnlockID == string.Empty)
			{
				count++;
			}
		}

		return count;
	}
}


/// <summary>
/// Pairs a car ID with a distance; new instances start with an empty ID and a distance of 0.
/// </summary>
public class CarStat
{
	public string carID = string.Empty;
	public int distance = 0;
}
