using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Singleton overlay that downloads a promo image, shows it centered over the game with the game
/// paused, and records when it was last seen so a cooldown can be applied.
/// </summary>
public class CALVAVEX_CrossPromotion : MonoBehaviour {

	public static CALVAVEX_CrossPromotion Instance; // Static instance of the banner
	[HideInInspector] public static bool IsBannerOpen = false;

	private Texture2D bannerTexture; // The banner we want to show
	private string bannerURL = string.Empty; // Image source URL for cross-promotion
	private string linkURL = string.Empty; // URL we want to open when clicking on the cross promotion banner

	private float bannerWidth;
	private float bannerHeight;

	private Camera cam;
	private GameObject Container;
	private Transform displayQuad;
	private Transform tickButton;
	private Transform crossButton;
	private Transform overlayBox;
	private Material displayMaterial;

	/// <summary>
	/// Starts at alpha 0, so every banner material is invisible until a fade-in raises it.
	/// </summary>
	private Color fadeColor = new Color(1, 1, 1, 0); // Used for fading in and out of the cross promotion messges.
	private Material[] materials;
	private bool fading = false;
	private bool fadeIn = false;

	// How many hours must we wait before the banner may be shown again after being seen
	public static float hoursBetweenCrossPromoBanners = 24;
	private DateTime appLostFocusTime;

	/// <summary>
	/// Static because it is filled through an out parameter from static methods.
	/// </summary>
	private static float tempCooldownRemaining; // Repurposed every time IsPastCooldown() is called, to avoid creating garbage

	public static Action<bool> CrossPromotionPanelActive;

	public static Func<bool> CrossPromotionPanelAllowedToOpen;

	/// <summary>
	/// Runs inside Instantiate in Initialize, so the cached fields exist before Initialize touches
	/// them.
	/// </summary>
	void Awake()
	{
		// Caching the important stuff
		Container = transform.GetChild(0).gameObject;
		// The prefab's child order is fixed: 0 is the image quad, 1 the tick, 2 the cross and 3
		// the overlay.
		displayQuad = Container.transform.GetChild(0);
		tickButton = Container.transform.GetChild(1);
		crossButton = Container.transform.GetChild(2);
		overlayBox = Container.transform.GetChild(3);
		cam = GetComponent<Camera>();
		displayMaterial = displayQuad.gameObject.GetComponent<MeshRenderer>().material;

		// Renderer.material gives each renderer its own material copy, so fading these does not
		// alter shared assets.
		Renderer[] renderers = Container.GetComponentsInChildren<Renderer>(true);
		materials = new Material[renderers.Length];
		for(int i=0;i<materials.Length;i++)
		{
			materials[i] = renderers[i].material;
			materials[i].color = fadeColor;
		}
		Container.SetActive(false);
	}

	/// <summary>
	/// Reads the cooldown and the cross promotion URLs from the server data
	/// </summary>
	public void LoadServerData()
	{
		string cpLink = string.Empty;
		string cpImage = string.Empty;
		// With no server value the cooldown is 0 hours, meaning any elapsed time passes it.
		hoursBetweenCrossPromoBanners = MGServerData.instance.getFloat("crosspromocooldown", 0);
		cpLink = MGServerData.instance.getString("crosspromolink", string.Empty);
		cpImage = MGServerData.instance.getString("crosspromoimage", string.Empty);
		// A missing value stays empty, so CreateCrossPromotion aborts on it.
		if(cpLink != string.Empty) cpLink = "https://" + cpLink;
		if(cpImage != string.Empty) cpImage = "https://" + cpImage;
		Debug.Log("***************** CROSS PROMO URL " + cpImage);
		SetUrls(cpImage, cpLink);
	}

	// Returns a saved bool to determine if we are past the cooldown for opening the cross promotion again or not
	static bool IsPastCooldown(out float timeRemaining)
	{
		string tempTimeString = PlayerPrefs.GetString("CrossPromoTime", string.Empty);
		if(tempTimeString == string.Empty)
		{
			timeRemaining = hoursBetweenCrossPromoBanners;
			return true;
		}
		else
		{
			// Parses what StoreWasViewed wrote, so both must use the same string format.
			DateTime tempTime = DateTime.Parse(tempTimeString);
			double hoursPassed = (DateTime.UtcNow - tempTime).TotalHours;
			timeRemaining = (float)hoursPassed;
			return (hoursPassed > hoursBetweenCrossPromoBanners);
		}
	}

	// Stores the current time, starting the timer for when we will allow the banner to open again.
	static void StoreWasViewed()
	{
		PlayerPrefs.SetString("CrossPromoTime", DateTime.UtcNow.ToString());
	}

	void Update()
	{
		if(fading)
		{
			// FADE IN
			if(fadeIn)
			{
				// Alpha moves 3 per unscaled second, so a fade takes about a third of a second.
				// Unscaled time is needed because timeScale is 0 while the banner is open.
				fadeColor.a += Time.unscaledDeltaTime * 3;
				if(fadeColor.a >= 1)
				{
					fadeColor.a = 1;
					fading = false;
				}
			}
			// FADE OUT
			else
			{
				fadeColor.a -= Time.unscaledDeltaTime * 3;
				if(fadeColor.a <= 0)
				{
					fadeColor.a = 0;
					fading = false;
					// The banner is torn down only once the fade-out completes.
					DestroyBanner ();
				}
			}

			for(int i=0;i<materials.Length;i++)
				materials[i].color = fadeColor;
		}
		// Update the logic
		else if(IsBannerOpen)
		{
			// Clicked or tapped
			if(Input.GetMouseButtonUp(0))
			{
				// If the click occured somewhere within the matter of the banner
				if(Mathf.Abs(Input.mousePosition.x - Screen.width * 0.5f) < bannerWidth * 0.5f &&
				   Mathf.Abs(Input.mousePosition.y - Screen.height * 0.5f) < bannerHeight * 0.5f)
				{
					// Clicked the cross button
					Vector3 clickPos = cam.ScreenToWorldPoint(Input.mousePosition);
					// The cross counts as hit within 0.1 world units of its center on each axis.
					// Any other click inside the banner opens the link.
					if(Mathf.Abs(clickPos.x - crossButton.position.x) < 0.1f && Mathf.Abs(clickPos.y - crossButton.position.y) < 0.1f)
					{
						if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Closed without openning link.");
						CloseBanner();
					}
					// Clicked the rest of the banner - Go to linkURL - Close window
					else
					{
						if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Opened link to cross promotion\n" + linkURL);
						GoToLink();
						CloseBanner();
					}
				}
			}

			// Android back button
			else if(Input.GetKeyDown(KeyCode.Escape))
			{
				CloseBanner();
			}
		}
	}


	public static void Initialize()
	{
		if(Instance == null)
		{
			// The Resources prefab must carry this component and a Camera on its root.
			Instance = (Instantiate(Resources.Load("CrossPromotionPanel")) as GameObject).GetComponent<CALVAVEX_CrossPromotion>();
			DontDestroyOnLoad(Instance.gameObject);
			Instance.cam.enabled = false;

			// Hide and don't save
			Instance.gameObject.hideFlags = HideFlags.HideAndDontSave;
			Instance.Container.hideFlags = HideFlags.HideAndDontSave;
			Instance.displayQuad.hideFlags = HideFlags.HideAndDontSave;
			Instance.tickButton.hideFlags = HideFlags.HideAndDontSave;
			Instance.crossButton.hideFlags = HideFlags.HideAndDontSave;
			Instance.overlayBox.hideFlags = HideFlags.HideAndDontSave;
		}
	}


	// These URLs are set from the server data in LoadServerData()
	public static void SetUrls(string bannerURL, string linkURL)
	{
		Initialize();
		Instance.bannerURL = bannerURL;
		Instance.linkURL = linkURL;
	}


	public static void CreateCrossPromotion()
	{
		Debug.Log("CALVAVEX Cross Promotion: Create");
		Initialize();
		// The flag is set on the very first call, so that call never shows a banner.
		if(PlayerPrefs.GetInt("CrossPromoTimeFirst", 0) == 0) // If the game has just been opened for the first time, mark this time and return. We don't want to upset our players by showing a pop-up banner before they've tried the game first.
		{
			PlayerPrefs.SetInt("CrossPromoTimeFirst", 1);
			if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Aborted early - First time app started (We won't bother players until second attempt)");
			return;
		}
		else if(!IsPastCooldown(out tempCooldownRemaining)) // Past cooldown?
		{
			if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Aborted early - Cooldown remaining: " + tempCooldownRemaining);
			if(IsBannerOpen) Instance.CloseBanner ();	// a close starts the cooldown afresh and sets timeScale to 1, so only over a banner
			return;
		}
		else if(string.IsNullOrEmpty(Instance.bannerURL) || string.IsNullOrEmpty(Instance.linkURL)) // Empty URL's?
		{
			if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Aborted early - Image URL or link URL empty");
			return;
		}
		// The download runs on Instance, so Abort's StopAllCoroutines can cancel it.
		Instance.StartCoroutine(Instance.PullCrossPromoData());
	}
	
	private IEnumerator PullCrossPromoData()
	{
		// Guards against a second download while a banner is already on screen.
		if(Container.activeSelf) yield break;

		Debug.Log("Checking for cross promotions: " + bannerURL);

		WWW imageWWW = new WWW(bannerURL);
		yield return imageWWW;
		
		// Couldn't download image
		if(!string.IsNullOrEmpty(imageWWW.error))
		{
			if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Critical) Debug.Log("CALVAVEX Cross Promotion: Closed - Could not get cross promo image\n" + bannerURL + "\nError: " + imageWWW.error);
			CloseBanner();
			yield break;
		}
		// Download image corrupted or is missing texture
		else if(imageWWW.texture == null)
		{
			if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Critical) Debug.Log("CALVAVEX Cross Promotion: Closed - Cross promo image corrupted or misssing\n" + bannerURL);
			CloseBanner();
			yield break;
		}
		// Success!
		else
		{
			bannerTexture = imageWWW.texture;
			bannerTexture.wrapMode = TextureWrapMode.Clamp;
			displayMaterial.mainTexture = bannerTexture;

			// Adjust ratio to fit banner
			float ratio = (float)bannerTexture.width / (float)bannerTexture.height;
			// Fits the image to 95% of the screen, keeping its aspect. Example: on 1920x1080 a 2:1
			// image first gets 1026 high and 2052 wide, which is over 1824, so both scale by 0.889
			// to give 1824x912.
			bannerHeight = Screen.height * 0.95f;
			bannerWidth = bannerHeight * ratio;
			if(bannerWidth > Screen.width * 0.95f)
			{
				ratio = (Screen.width * 0.95f / bannerWidth);
				bannerWidth *= ratio;
				bannerHeight *= ratio;
			}

			// Offset to exactly fit banner
			displayQuad.localScale = new Vector3(bannerWidth / Screen.height, bannerHeight / Screen.height, 1);
			// The tick and cross sit 0.05 inside the bottom-right and bottom-left corners, at z -1
			// so they are in front of the image.
			tickButton.localPosition = new Vector3(displayQuad.localScale.x * 0.5f - 0.05f, -displayQuad.localScale.y * 0.5f + 0.05f, -1);
			crossButton.localPosition = new Vector3(-displayQuad.localScale.x * 0.5f + 0.05f, -displayQuad.localScale.y * 0.5f + 0.05f, -1);

			// Pop open the window
			Instance.OpenBanner();
		}
	}


	void OpenBanner()
	{
		if(Container.activeSelf) return;

		// Pauses gameplay. DestroyBanner sets timeScale back to 1.
		Time.timeScale = 0;
		cam.enabled = true;
		Container.SetActive(true);
		if(CrossPromotionPanelActive != null) CrossPromotionPanelActive(true);
		IsBannerOpen = true;

		// Fade in
		fading = true;
		fadeIn = true;
	}

	public void CloseBanner()
	{
		// Every close restarts the cooldown, whether or not the link was opened.
		StoreWasViewed();
		IsBannerOpen = false;
		
		// Fade out
		fading = true;
		fadeIn = false;
	}

	static void DestroyBanner()
	{
		IsBannerOpen = false;
		// Sets 1 rather than restoring any earlier time scale.
		Time.timeScale = 1;
		if(Instance != null)
		{
			if(Instance.bannerTexture != null)
				Destroy(Instance.bannerTexture);
			
			Instance.Container.gameObject.SetActive(false);
			Instance.cam.enabled = false;
			if(CrossPromotionPanelActive != null) CrossPromotionPanelActive(false);
		}
	}

	public static void Abort()
	{
		if(Instance == null) return;
		// Also stops a download still under way, so its banner never opens.
		Instance.StopAllCoroutines();
		if(!IsBannerOpen) return;
		if(CALVAVEXWrappersCore.LogLevel >= LogLevel.Medium) Debug.Log("CALVAVEX Cross Promotion: Cross promotion aborted");

		Instance.CloseBanner();
	}

	// Called when user taps on the banner or accepts to visit crosspromo link
	public void GoToLink()
	{
		Application.OpenURL(linkURL);
	}

	void OnApplicationFocus(bool focussed)
	{
		// Lost focus
		if(!focussed)
		{
			appLostFocusTime = DateTime.UtcNow;
		}
		// Gained focus
		else
		{
			// Before the first focus loss, appLostFocusTime holds DateTime's default value, so the
			// away-time check passes. The banner reopens only after more than 30 seconds away,
			// past the cooldown, and when the game's callback allows it.
			if((DateTime.UtcNow - appLostFocusTime).TotalMinutes > 0.5 && // Been away long enough
			   IsPastCooldown(out tempCooldownRemaining) &&  // Past cooldown
			   CrossPromotionPanelAllowedToOpen != null && // We can ask from where
			   CrossPromotionPanelAllowedToOpen())	// We have access to a place where it's okay to show the promotion
			{
				CreateCrossPromotion();
			}
		}
	}
}
