/*
 * Defines serializable row types. GAMEDATA gathers the numeric, string and array settings for one
 * game configuration, and Copy is one text entry with a value per language, built on DTranslation.
 * Each type has an empty constructor and a full constructor that copies every argument into the
 * member of the same name.
 */
namespace DataTypes
{
	/// <summary>
	/// Marked serializable so its public fields, including the three arrays, can be written and
	/// read by serializers that honour this attribute.
	/// </summary>
	[System.Serializable]
	public class GAMEDATA
	{
		public string ServerURL;
		public int MinTiles;
		public int SpecialsStartAt;
		public float HeroOffScreen;
		public float EnemyOffScreen;
		public float EnemyOffScreenInitial;
		public float EnemyOffScreenLeft;
		public float OffScreen;
		public float InitialSpeed;
		public float Gravity;
		public float NextWaveTime;
		public int HealthBoost;
		public int HPDivideM1;
		public int HPDivideM2;
		public float CriticalChance;
		public int MaxLives;
		public int HeartsTimer;
		public float GetAClue;
		public string[] AnimationOrder;
		public int BonusBoxTimer;
		public int ShamusFirstWeapon;
		public int ShamusFLU;
		public int ShamusEquipTrainIntro;
		public int ShamusUpgradeTraining;
		public int ShamusBuyGold;
		public int ShamusBuyGems;
		public int ShamusOutOfHearts;
		public int ShamusOnVideo;
		public int ShamusVideoDidntPlay;
		public int ShamusVideoTutorialTurn;
		public int CostOfHearts;
		public float[] EnemyScale;
		public int[] InitialGemsCoins;
		public float[] InitialAudioBGFX;

		/// <summary>
		/// Leaves every field at its default: null for the string and arrays, zero for numbers.
		/// Code reading a default-built instance must allow for those nulls.
		/// </summary>
		public GAMEDATA()
		{
		}

		/// <summary>
		/// Arguments follow field declaration order. Arrays are stored by reference, so later
		/// changes to a passed array show through this instance.
		/// </summary>
		public GAMEDATA(string ServerURL, int MinTiles, int SpecialsStartAt, float HeroOffScreen, float EnemyOffScreen, float EnemyOffScreenInitial, float EnemyOffScreenLeft, float OffScreen, float InitialSpeed, float Gravity, float NextWaveTime, int HealthBoost, int HPDivideM1, int HPDivideM2, float CriticalChance, int MaxLives, int HeartsTimer, float GetAClue, string[] AnimationOrder, int BonusBoxTimer, int ShamusFirstWeapon, int ShamusFLU, int ShamusEquipTrainIntro, int ShamusUpgradeTraining, int ShamusBuyGold, int ShamusBuyGems, int ShamusOutOfHearts, int ShamusOnVideo, int ShamusVideoDidntPlay, int ShamusVideoTutorialTurn, int CostOfHearts, float[] EnemyScale, int[] InitialGemsCoins, float[] InitialAudioBGFX)
		{
			this.ServerURL = ServerURL;
			this.MinTiles = MinTiles;
			this.SpecialsStartAt = SpecialsStartAt;
			this.HeroOffScreen = HeroOffScreen;
			this.EnemyOffScreen = EnemyOffScreen;
			this.EnemyOffScreenInitial = EnemyOffScreenInitial;
			this.EnemyOffScreenLeft = EnemyOffScreenLeft;
			this.OffScreen = OffScreen;
			this.InitialSpeed = InitialSpeed;
			this.Gravity = Gravity;
			this.NextWaveTime = NextWaveTime;
			this.HealthBoost = HealthBoost;
			this.HPDivideM1 = HPDivideM1;
			this.HPDivideM2 = HPDivideM2;
			this.CriticalChance = CriticalChance;
			this.MaxLives = MaxLives;
			this.HeartsTimer = HeartsTimer;
			this.GetAClue = GetAClue;
			this.AnimationOrder = AnimationOrder;
			this.BonusBoxTimer = BonusBoxTimer;
			this.ShamusFirstWeapon = ShamusFirstWeapon;
			this.ShamusFLU = ShamusFLU;
			this.ShamusEquipTrainIntro = ShamusEquipTrainIntro;
			this.ShamusUpgradeTraining = ShamusUpgradeTraining;
			this.ShamusBuyGold = ShamusBuyGold;
			this.ShamusBuyGems = ShamusBuyGems;
			this.ShamusOutOfHearts = ShamusOutOfHearts;
			this.ShamusOnVideo = ShamusOnVideo;
			this.ShamusVideoDidntPlay = ShamusVideoDidntPlay;
			this.ShamusVideoTutorialTurn = ShamusVideoTutorialTurn;
			this.CostOfHearts = CostOfHearts;
			this.EnemyScale = EnemyScale;
			this.InitialGemsCoins = InitialGemsCoins;
			this.InitialAudioBGFX = InitialAudioBGFX;
		}
  
	}

	[System.Serializable]
	public class Copy : DTranslation
	{
		/// <summary>
		/// Leaves all inherited members at their defaults.
		/// </summary>
		public Copy()
		{
		}

		/// <summary>
		/// Assigns id, the all-caps override flag and one string per language to members inherited
		/// from DTranslation. Only the order of the many string parameters ties each argument to
		/// its language, so swapping two would mislabel text without any compile error.
		/// </summary>
		public Copy(string id, bool overrideToAllcaps, string en, string de, string es, string zh_CN, string zh_TW, string ja, string ko, string fr, string it, string pt_PT, string ru, string ar, string car)
		{
			this.id = id;
			this.overrideToAllcaps = overrideToAllcaps;
			this.en = en;
			this.de = de;
			this.es = es;
			this.zh_CN = zh_CN;
			this.zh_TW = zh_TW;
			this.ja = ja;
			this.ko = ko;
			this.fr = fr;
			this.it = it;
			this.pt_PT = pt_PT;
			this.ru = ru;
			this.ar = ar;
			this.car = car;
		}

	}
}
