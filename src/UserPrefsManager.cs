/*
 * Caches a fixed set of per-user values kept in Unity PlayerPrefs behind static getters and
 * setters. The first call to any of them runs Initialize, which reads every key once into static
 * fields and uses a default for absent keys. After that, getters return the cached fields without
 * reading PlayerPrefs. Each Save method writes the key, flushes with PlayerPrefs.Save, then
 * updates the cache, so later reads match what was stored. Values written to these keys by other
 * code after initialization are not picked up.
 */
using UnityEngine;

public class UserPrefsManager
{
    /// <summary>
    /// Set once all fields are loaded and never reset, so the load runs at most once per process.
    /// </summary>
    private static bool isInitialize = false;

    // UserToken
    private const string KEY_USER_TOKEN = "USER_UserToken";
    private static string userToken;

    // TutorialStatus
    private const string KEY_USER_TUTORIAL_STATUS = "USER_TutorialStatus";
    private static int tutorialStatus;

    // NoticeVersion
    private const string KEY_USER_NOTICE_VERSION = "USER_NoticeVersion";
    private static int noticeVersion;

    // TargetGachaId
    private const string KEY_USER_TARGET_GACHA_ID = "USER_TargetGachaId";
    private static int targetGachaId;

    // FirstBoot
    private const string KEY_USER_FIRST_BOOT = "USER_FirstBoot";
    private static int booted;

    // BootDate
    private const string KEY_USER_BOOT_DATE = "USER_BootDate";
    private static string bootDate;

    // ReviewRequest
    private const string KEY_USER_REVIEW_REQUEST = "USER_ReviewRequest";
    private static int reviewRequest;

    // MissionTutorial
    private const string KEY_USER_MISSION_TUTORIAL = "USER_MissionTutorial";
    private static int missionTutorial;

    public UserPrefsManager()
    {}

    private static void Initialize()
    {
        if (isInitialize)
        {
            return;
        }
        // Absent keys fall back to defaults: empty strings for the token and boot date, 0 for most
        // ints, and -1 for the notice version, which therefore differs from a stored version of 0.
        userToken = PlayerPrefs.GetString(KEY_USER_TOKEN, string.Empty);
        tutorialStatus = PlayerPrefs.GetInt(KEY_USER_TUTORIAL_STATUS, 0);
        noticeVersion = PlayerPrefs.GetInt(KEY_USER_NOTICE_VERSION, -1);
        targetGachaId = PlayerPrefs.GetInt(KEY_USER_TARGET_GACHA_ID, 0);
        // Kept as a raw int; this class gives its values no meaning.
        booted = PlayerPrefs.GetInt(KEY_USER_FIRST_BOOT, 0);
        bootDate = PlayerPrefs.GetString(KEY_USER_BOOT_DATE, string.Empty);
        reviewRequest = PlayerPrefs.GetInt(KEY_USER_REVIEW_REQUEST, 0);
        missionTutorial = PlayerPrefs.GetInt(KEY_USER_MISSION_TUTORIAL, 0);
        isInitialize = true;
    }

    public static string GetUserToken()
    {
        Initialize();
        return userToken;
    }

    /// <summary>
    /// Initialize runs first so the cache is loaded before one field is overwritten. Writing and
    /// flushing come before the cache update, so the cache only changes after the value is stored.
    /// </summary>
    public static void SaveUserToken(string userToken)
    {
        Initialize();
        PlayerPrefs.SetString(KEY_USER_TOKEN, userToken);
        PlayerPrefs.Save();
        UserPrefsManager.userToken = userToken;
    }

    public static int GetTutorialStatus()
    {
        Initialize();
        return tutorialStatus;
    }

    public static void SaveTutorialStatus(int tutorialStatus)
    {
        // The analytics call comes first and runs on every save, even when the value is unchanged.
        AnalyticsUtil.SendTutorialStatus(tutorialStatus);
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_TUTORIAL_STATUS, tutorialStatus);
        PlayerPrefs.Save();
        UserPrefsManager.tutorialStatus = tutorialStatus;
    }

    public static int GetNoticeVersion()
    {
        Initialize();
        return noticeVersion;
    }

    public static void SaveNoticeVersion(int noticeVersion)
    {
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_NOTICE_VERSION, noticeVersion);
        PlayerPrefs.Save();
        UserPrefsManager.noticeVersion = noticeVersion;
    }

    public static int GetTargetGachaId()
    {
        Initialize();
        return targetGachaId;
    }

    public static void SaveTargetGachaId(int targetGachaId)
    {
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_TARGET_GACHA_ID, targetGachaId);
        PlayerPrefs.Save();
        UserPrefsManager.targetGachaId = targetGachaId;
    }

    public static int GetBooted()
    {
        Initialize();
        return booted;
    }

    public static void SaveBooted(int booted)
    {
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_FIRST_BOOT, booted);
        PlayerPrefs.Save();
        UserPrefsManager.booted = booted;
    }

    public static string GetBootDate()
    {
        Initialize();
        return bootDate;
    }

    /// <summary>
    /// Stored as an opaque string; nothing here parses it.
    /// </summary>
    public static void SaveBootDate(string bootDate)
    {
        Initialize();
        PlayerPrefs.SetString(KEY_USER_BOOT_DATE, bootDate);
        PlayerPrefs.Save();
        UserPrefsManager.bootDate = bootDate;
    }

    public static int GetReviewRequest()
    {
        Initialize();
        return reviewRequest;
    }

    public static void SaveReviewRequest(int reviewRequest)
    {
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_REVIEW_REQUEST, reviewRequest);
        PlayerPrefs.Save();
        UserPrefsManager.reviewRequest = reviewRequest;
    }

    public static int GetMissionTutorial()
    {
        Initialize();
        return missionTutorial;
    }

    public static void SaveMissionTutorial(int missionTutorial)
    {
        Initialize();
        PlayerPrefs.SetInt(KEY_USER_MISSION_TUTORIAL, missionTutorial);
        PlayerPrefs.Save();
        UserPrefsManager.missionTutorial = missionTutorial;
    }
}
