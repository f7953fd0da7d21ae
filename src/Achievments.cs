/*
 * Unlocks achievements and shows each one as a sliding banner. CheckAchievement tests one ID
 * against its PlayerData counters. The first time the condition holds, it sets the matching static
 * flag and passes the ID to the singleton's PushAchievement, which queues it and saves. Update
 * takes queued IDs one at a time, and ShowAchievement starts a three-stage animation held in the
 * status delegate: PopIn, Holding, then PopOut, which clears status so the next ID can show. Awake
 * must run first, since it sets instance and loads the textures indexed by achievement ID.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Misc/Achievements")]
public class Achievments : MonoBehaviour
{
	/// <summary>
	/// These flags are only ever set to true here, and a true flag stops its achievement from being
	/// queued again.
	/// </summary>
	public static bool melonPopper = false;
	public static bool skullCracker = false;
	public static bool miseryLovesCompany = false;
	public static bool flushedDown = false;
	public static bool howThe = false;
	public static bool friendOrFoe = false;
	public static bool theSurgeon = false;
	public static bool thePerfectionist = false;
	public static bool chainReaction = false;
	public static bool itemUser = false;
	public static bool magnumFiesta = false;
	public static bool feelTheRush = false;
	public static bool tooMuchCaffeine = false;
	public static bool bigZeroFGiven = false;
	public static bool letThemIn = false;
	public static bool noOneLeftBehind = false;
	public static bool itsGettingTightHere = false;
	public static bool massDriver = false;
	public static bool theMan = false;

	/// <summary>
	/// Awake fills these with one texture per achievement, so position n holds image n+1.
	/// achvUnlocked is indexed directly by the enum value.
	/// </summary>
	public static ArrayList achvLocked = new ArrayList();
	public static ArrayList achvUnlocked = new ArrayList();

	public static Achievments instance;
	/// <summary>
	/// Holds pending IDs, shown first in, first out.
	/// </summary>
	private ArrayList queue = new ArrayList();

	/// <summary>
	/// Only the block matching achID can fire, and only while its flag is false and its threshold
	/// is met. A call that fails its threshold changes nothing, so it can be repeated later. Any
	/// unlock dereferences instance, so Awake must have run.
	/// </summary>
	public static void CheckAchievement(AchievementIDs achID)
	{
		if (achID == AchievementIDs.melonPopper && melonPopper == false && (int)PlayerData.headShotTotal >= 50)
		{
			melonPopper = true;
			instance.PushAchievement(AchievementIDs.melonPopper);
		}
		
		if (achID == AchievementIDs.skullCracker && skullCracker == false && (int)PlayerData.headShotTotal >= 100)
		{
			skullCracker = true;
			instance.PushAchievement(AchievementIDs.skullCracker);
		}
		
		if (achID == AchievementIDs.miseryLovesCompany && miseryLovesCompany == false)
		{
			miseryLovesCompany = true;
			instance.PushAchievement(AchievementIDs.miseryLovesCompany);
		}
		
		if (achID == AchievementIDs.flushedDown && flushedDown == false)
		{
			flushedDown = true;
			instance.PushAchievement(AchievementIDs.flushedDown);
		}
		
		if (achID == AchievementIDs.howThe && howThe == false)
		{
			howThe = true;
			instance.PushAchievement(AchievementIDs.howThe);
		}
		
		if (achID == AchievementIDs.friendOrFoe && friendOrFoe == false && PlayerData.survivorsShot >= 20)
		{
			friendOrFoe = true;
			instance.PushAchievement(AchievementIDs.friendOrFoe);
		}
		
		if (achID == AchievementIDs.bigZeroFGiven && bigZeroFGiven == false && PlayerData.survivorsKilledToday >= 5)
		{
			bigZeroFGiven = true;
			instance.PushAchievement(AchievementIDs.bigZeroFGiven);
		}
		
		if (achID == AchievementIDs.chainReaction && chainReaction == false)
		{
			chainReaction = true;
			instance.PushAchievement(AchievementIDs.chainReaction);
		}
		
		// itemsUsedToday packs three counts into decimal groups: millions, thousands and units.
		// For 2003001 the groups are 2, 3 and 1, so itemUser passes only when all three groups are
		// above zero. magnumFiesta, feelTheRush and tooMuchCaffeine each need one group to reach
		// 5.
		if (achID == AchievementIDs.itemUser && itemUser == false 
		&& Mathf.Floor((int)PlayerData.itemsUsedToday / 1000000) > 0 
		&& Mathf.Floor(((int)PlayerData.itemsUsedToday % 1000000) / 1000) > 0
		&& (int)PlayerData.itemsUsedToday % 1000 > 0)
		{
			itemUser = true;
			instance.PushAchievement(AchievementIDs.itemUser);
		}
		
		if (achID == AchievementIDs.magnumFiesta && magnumFiesta == false 
		&& Mathf.Floor((int)PlayerData.itemsUsedToday / 1000000) >= 5)
		{
			magnumFiesta = true;
			instance.PushAchievement(AchievementIDs.magnumFiesta);
		}
		
		if (achID == AchievementIDs.feelTheRush && feelTheRush == false 
		&& Mathf.Floor(((int)PlayerData.itemsUsedToday % 1000000) / 1000) >= 5)
		{
			feelTheRush = true;
			instance.PushAchievement(AchievementIDs.feelTheRush);
		}
		
		if (achID == AchievementIDs.tooMuchCaffeine && tooMuchCaffeine == false 
		&& Mathf.Floor((int)PlayerData.itemsUsedToday % 1000) >= 5)
		{
			tooMuchCaffeine = true;
			instance.PushAchievement(AchievementIDs.tooMuchCaffeine);
		}
		
		if (achID == AchievementIDs.theSurgeon && theSurgeon == false && PlayerData.headShotStreak >= 5)
		{
			theSurgeon = true;
			instance.PushAchievement(AchievementIDs.theSurgeon);
		}	
		
		if (achID == AchievementIDs.thePerfectionist && thePerfectionist == false && PlayerData.headShotStreak >= 10)
		{
			thePerfectionist = true;
			instance.PushAchievement(AchievementIDs.thePerfectionist);
		}
		
		// The current and stored saved-survivor counts are summed, with tiers at 5, 50, 200 and
		// 500.
		if (achID == AchievementIDs.letThemIn && letThemIn == false && PlayerData.survivorSaved+PlayerData.totalSurvivorSaved >= 5)
		{
			letThemIn = true;
			instance.PushAchievement(AchievementIDs.letThemIn);
		}
		
		if (achID == AchievementIDs.noOneLeftBehind && noOneLeftBehind == false && PlayerData.survivorSaved+PlayerData.totalSurvivorSaved >= 50)
		{
			noOneLeftBehind = true;
			instance.PushAchievement(AchievementIDs.noOneLeftBehind);
		}

		if (achID == AchievementIDs.itsGettingTightHere && itsGettingTightHere== false && PlayerData.survivorSaved+PlayerData.totalSurvivorSaved >= 200)
		{
			itsGettingTightHere = true;
			instance.PushAchievement(AchievementIDs.itsGettingTightHere);
		}

		if (achID == AchievementIDs.massDriver && massDriver == false && PlayerData.survivorSaved+PlayerData.totalSurvivorSaved >= 500)
		{
			massDriver = true;
			instance.PushAchievement(AchievementIDs.massDriver);
		}
		
		if (achID == AchievementIDs.theMan && theMan == false)
		{
			theMan = true;
			instance.PushAchievement(AchievementIDs.theMan);
		}
	}

	public void PushAchievement(AchievementIDs achID)
	{
		queue.Add(achID);
		// Saves on every unlock, even when several are queued in one check.
		PlayerData.Save(null, false);
	}

	public void ShowAchievement(AchievementIDs achID)
	{
		// Resets the timer and starts PopIn. Update calls this only while status is null, so a
		// showing banner is never cut short.
		instance.guiTexture.texture = achvUnlocked[(int)achID] as Texture2D;
		timer = 0;
		status = PopIn;
	}


	public void Awake()
	{
		// Keeps a single instance: a later copy destroys its own object at once and loads nothing.
		if (instance) DestroyImmediate(gameObject);
		else
		{
			player = GameObject.FindGameObjectWithTag("Player");
			me = transform;
			instance = this;
			
			// The loop runs i from 1 to 19, giving 19 locked and 19 unlocked textures at indices 0
			// to 18.
			for (int i = 1; i < 20; i++)
			{
				achvLocked.Add(Resources.Load("Images/Achievements/achiev"+i+"_1", typeof(Texture2D)) as Texture2D);
				achvUnlocked.Add(Resources.Load("Images/Achievements/achiev"+i+"_2", typeof(Texture2D)) as Texture2D);
			}
		}
	}

	private void PopIn(float dT)
	{
		// Slides the banner's local y from 1 down to 0.4. The timer advances at twice dT, so the
		// move takes half a second.
		float yPos = Mathf.Lerp(1, .4f, timer);
		Vector3 st;
		
		st = me.localPosition;
		st.y = yPos;
		me.localPosition = st;
		
		timer += dT*2;
		if (timer > 1)
		{
			timer = 0;
			status = Holding;
		}
	}

	private void Holding(float dT)
	{
		timer += dT;
		// Holds the banner in place for three seconds before PopOut starts.
		if (timer > 3)
		{
			timer = 0;
			status = PopOut;
		}
	}

	private void PopOut(float dT)
	{
		float yPos = Mathf.Lerp(.4f, 1, timer);
		Vector3 st;
		
		st = me.localPosition;
		st.y = yPos;
		me.localPosition = st;
		
		timer += dT*2;
		if (timer > 1)
		{
			timer = 0;
			// Clearing status lets Update pick the next queued ID on a later frame.
			status = null;
		}
	}

	public void Update()
	{
		// Unscaled time keeps banner timing in real seconds when the game is slowed or paused.
		if (status != null) status(Time.unscaledDeltaTime);
		else
		{
			// If a Player-tagged object exists but is inactive, the queue waits. If none was found
			// at Awake, queued banners show anyway.
			if (player)
				if (!player.activeInHierarchy) return;

			if (queue.Count > 0)
			{
				ShowAchievement((AchievementIDs)queue[0]);
				queue.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Holds the current animation stage, called each frame with unscaled delta time; null means
	/// idle.
	/// </summary>
	private System.Action<float> status;

	private Transform me;
	private GameObject player;
	private float timer;
}
