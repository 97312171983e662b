/*
 * Connects the game to Google Play Games. Start initializes the platform and signs in, or uses an
 * existing session. Messenger listeners, added in Awake and removed in OnDestroy, turn prototype
 * edits into achievement checks. unlockUchevement caches ids that are already unlocked, so repeat
 * reports are skipped. CheckAllAchivements compares StatisticsManager counters with thresholds and
 * then sends the infinite-mode leaderboard score if it changed since the last send.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PlayGamesScript : MonoBehaviour {
    [SerializeField]
    private GameObject AchivementsButton = null;
    [SerializeField]
    private GameObject RecordButton = null;

    private const string putFirstElement = "ACHIEVEMENT_ID_PUT_FIRST_ELEMENT";
    private const string putFirstModule = "ACHIEVEMENT_ID_PUT_FIRST_MODULE";
    private const string ThreeStarsAtLastRound = "ACHIEVEMENT_ID_THREE_STARS_AT_LAST_ROUND";
    private const string OneSoulAtLastRound = "ACHIEVEMENT_ID_ONE_SOUL_AT_LAST_ROUND";
    private const string UseTenDoor = "ACHIEVEMENT_ID_USE_TEN_DOOR";
    private const string UpgradeBasis = "ACHIEVEMENT_ID_UPGRADE_BASIS";
    private const string Kill100 = "ACHIEVEMENT_ID_KILL_100";
    private const string Kill1000 = "ACHIEVEMENT_ID_KILL_1000";
    private const string PutThreeMods = "ACHIEVEMENT_ID_PUT_THREE_MODS";
    private const string FullUpgrade = "ACHIEVEMENT_ID_FULL_UPGRADE";
    private const string leaderBordId = "LEADERBOARD_ID";

    /// <summary>
    /// Ids known to be unlocked, filled from the achievements loaded after sign-in and from
    /// ReportProgress callbacks.
    /// </summary>
    private List<string> unlockUchevement = new List<string>();

    public static PlayGamesScript link = null;

    /// <summary>
    /// PlayerPrefs keys read by TrySendRecord: the first holds the value sent as the leaderboard
    /// score, the second holds the last value that was sent.
    /// </summary>
    public static string INFINITY_TAG = "INFINIT_LEVEL_new";
    public static string INFINITY_SAVE_TAG = "INFINIT_SAVE_LEVEL_new";

    /// <summary>
    /// Both buttons stay hidden until authentication is confirmed. Each new instance overwrites
    /// link.
    /// </summary>
    private void Awake() {
        link = this;
        AchivementsButton.SetActive(false);
        RecordButton.SetActive(false);

        Messenger<Prototype, Element>.AddListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.AddListener("add_upgrade_to_prototype", AddUpgrade);

        // The prototype index is turned into a prototype through DataHolder before it is checked.
        Messenger<int>.AddListener("save_prototype_event", DopCheckPrototype);
    }

    private void DopCheckPrototype (int index) {
        CheckPrototype(DataHolder.Link.GetPrototype(index));
    }

    private void OnDestroy () {
        Messenger<Prototype, Element>.RemoveListener("element_in_prototype_updated", ElementUpdated);
        Messenger<Prototype, Upgrade>.RemoveListener("add_upgrade_to_prototype", AddUpgrade);

        Messenger<int>.RemoveListener("save_prototype_event", DopCheckPrototype);
    }

    /// <summary>
    /// Any upgrade unlocks UpgradeBasis before the module-count checks run.
    /// </summary>
    private void AddUpgrade (Prototype prototype, Upgrade up) {
        UnlockAchievement(UpgradeBasis);
        CheckPrototype(prototype);
    }

    private void ElementUpdated(Prototype prototype, Element element) {
        // Only an element with a type other than None counts toward achievements.
        if (element.EType != ElementType.None) {
            UnlockAchievement(putFirstElement);
            CheckPrototype(prototype);
        }
    }

    /// <summary>
    /// Counts the filled slots among the first five modules, so MyModes needs at least five
    /// entries. Three filled slots unlock both putFirstModule and PutThreeMods. FullUpgrade needs
    /// all five slots, at least ten upgrades and an element other than None. A prototype without a
    /// basis is not checked.
    /// </summary>
    private void CheckPrototype(Prototype prototype) {
        if(prototype == null) {
            return;
        }
        if (prototype.MyBasis != null) {
            int modCount = 0;
            for (int i = 0; i < 5; i++) {
                if (prototype.MyModes[i] != null) {
                    modCount += 1;
                }
            }
            if (modCount > 0) {
                UnlockAchievement(putFirstModule);
            }
            if (modCount > 2) {
                UnlockAchievement(PutThreeMods);
            }
            if (modCount == 5 && prototype.MyUpgrades.Count > 9 && prototype.MyElement.EType != ElementType.None) {
                UnlockAchievement(FullUpgrade);
            }
        }
    }

    void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // GetInt returns 0 for a missing key, so sign-in is prompted when new_game is 0 or unset.
        // Otherwise only an existing session is used.
        if (PlayerPrefs.GetInt("new_game") == 0) {
            if (!Social.localUser.authenticated) {
                SignIn();
            }
            else {
                CheckAllAchivements();
                AchivementsButton.SetActive(true);
                RecordButton.SetActive(true);
            }
        }
        else {
            if (Social.localUser.authenticated) {
                CheckAllAchivements();
                AchivementsButton.SetActive(true);
                RecordButton.SetActive(true);
            }
        }
    }


    /// <summary>
    /// If authentication fails, the buttons stay hidden. On success the method broadcasts, shows
    /// the buttons, then loads achievements to fill the cache before CheckAllAchivements runs, so
    /// achievements already completed are not reported again.
    /// </summary>
    void SignIn() {

        Social.localUser.Authenticate((bool success) => {
            if (!success) {
                return;
            }

            Debug.LogError("Authenticate");
            Messenger.Broadcast("PlayGamesAuthenticate", MessengerMode.DONT_REQUIRE_LISTENER);
            AchivementsButton.SetActive(true);
            RecordButton.SetActive(true);

            Social.LoadAchievements((IAchievement[] achievements) => {
                if (achievements != null && achievements.Length > 0) {
                    Debug.Log("Got " + achievements.Length + " achievement instances");
                    string myAchievements = "My achievements:\n";
                    foreach (IAchievement achievement in achievements) {
                        myAchievements += "\t" + achievement.id + " " +
                            achievement.percentCompleted + " " +
                            achievement.completed + " " +
                            achievement.lastReportedDate + "\n";
                        if (achievement.completed && !unlockUchevement.Contains(achievement.id)) {
                            unlockUchevement.Add(achievement.id);
                        }
                    }
                    Debug.Log(myAchievements);
                }
                
                CheckAllAchivements();

            });

        });
    }


    /// <summary>
    /// Reports 100% progress. The id is cached in the callback whatever success is, so a failed
    /// report is not retried this session. Calls made before the callback arrives can report the
    /// same id again.
    /// </summary>
    public void UnlockAchievement(string id) {
        Debug.Log("UnlockAchievement " + id);
        if (!unlockUchevement.Contains(id)) {
            Social.ReportProgress(id, 100.0, (bool success) => {
                unlockUchevement.Add(id);
            });
        }
    }

    public static void ShowAchievementsUI() {
        Social.ShowAchievementsUI();
    }

    public static void AddScoreToLeaderboard(string leaderboardId, long score) {
        Social.ReportScore(score, leaderboardId, (bool success) => {

        });
    }

    public static void ShowLeaderboardsUI() {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Thresholds are strict: 101 kills unlocks Kill100, but exactly 1000 kills does not unlock
    /// Kill1000. Kill1000 is checked only after Kill100 passes.
    /// </summary>
    void CheckAllAchivements() {

        if (StatisticsManager.Link.ENEMIES_KILLED > 100) {
            UnlockAchievement(Kill100);
            if (StatisticsManager.Link.ENEMIES_KILLED > 1000) {
                UnlockAchievement(Kill1000);
            }
        }

        if (StatisticsManager.Link.DOOR_OPENED > 10) {
            UnlockAchievement(UseTenDoor);
        }

        // OneSoulAtLastRound needs a last game with at least one star and a soul-safe counter of
        // exactly 1.
        if (StatisticsManager.Link.LAST_GAME_STARS > 0 && StatisticsManager.Link.LAST_GAME_SOUL_SAFE == 1) {
            UnlockAchievement(OneSoulAtLastRound);
        }

        if (StatisticsManager.Link.LAST_GAME_STARS == 3) {
            UnlockAchievement(ThreeStarsAtLastRound);
        }

        TrySendRecord();
    }

    /// <summary>
    /// Sends only when the value differs from the last one sent, and records it before reporting.
    /// For example, a value of 12 with 10 saved stores 12 and reports 12. A failed report is not
    /// resent until the value changes again.
    /// </summary>
    void TrySendRecord() {
        int localLevel = PlayerPrefs.GetInt(PlayGamesScript.INFINITY_TAG, 0);
        if (localLevel != PlayerPrefs.GetInt(PlayGamesScript.INFINITY_SAVE_TAG, 0)) {
            PlayerPrefs.SetInt(PlayGamesScript.INFINITY_SAVE_TAG, localLevel);
            PlayGamesScript.AddScoreToLeaderboard(leaderBordId, localLevel);
        }
    }

    void UgradeTower() {

    }

    void PutFirstElement() {

    }

    void PutFirstModule() {

    }
}
