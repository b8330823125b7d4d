/*
 * Main menu panel that restores the saved mute state, binds the play, continue, shop, sign-in,
 * more-games, mute, leaderboard and achievement buttons, starts the background music if it is not
 * already playing, and shows the app version. Play starts from the turn save and the load button
 * starts from the clear save; both first switch the game manager into game mode. The mute key it
 * exposes is shared with the pause panel, so both panels read and write the same preference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Panel_Open : PanelCore
    {
        private static Panel_Open instance;
        /// <summary>
        /// Preference key holding 1 when sound is muted; Panel_Pause also reads and writes it.
        /// </summary>
        public static readonly string muteID = "isMute";
        
        [SerializeField] private Image          _confirmButtonImg    = null;
        [SerializeField] private Image          _moreButtonImg       = null;
        [SerializeField] private Image          _muteButtonImg       = null;
        [SerializeField] private Image          _shopButtonImg       = null;
        [SerializeField] private Image          _LoadButtonImg       = null;
        [SerializeField] private Image          _signButtonImg       = null;
        [SerializeField] private Image          _leaderboardButtonImg = null;
        [SerializeField] private Image          _achievementButtonImg = null;
        [SerializeField] private Text           m_playText      = null;
        [SerializeField] private Text           m_moreGameText  = null;
        [SerializeField] private Text           m_signInText    = null;
        [SerializeField] private Text           m_soundText     = null;
        [SerializeField] private Text           m_shopText      = null;
        [SerializeField] private Text           m_leaderboard   = null;
        [SerializeField] private Text           m_achievement   = null;

        [SerializeField] private GameObject      _muteGo    = null;
        [SerializeField] private GameObject      _soundGo   = null;
        
        [SerializeField] private Text           _version   = null;
        private                  bool           _mute;
        public static Panel_Open GetInstance()
        {
            // Prefers an existing Panel_Open under the UI object and falls back to the prefab; the
            // result is cached after the first call.
            if(instance==null)
            {
                Transform tranForm = GameObject.Find("UI").transform.Find("Panel_Open");
                if(tranForm==null)
                {
                    instance = Instantiate(Resources.Load<Panel_Open>("panel/Panel_Open"));
                }
                else
                {
                    instance = tranForm.GetComponent<Panel_Open>();
                }
            }
            return instance;
        }

        protected override void OnAwake()
        {
            // The panel is raised above its siblings and centred on its anchor before anything
            // else is set up.
            trans.SetAsLastSibling();
            rectTrans.anchoredPosition = Vector2.zero;
            // A missing key reads as 0, so sound starts unmuted by default.
            _mute =PlayerPrefs.GetInt(muteID) == 1;
            _muteGo.SetActive(_mute);
            _soundGo.SetActive(!_mute);
            ActiveButton(_muteButtonImg).click = CheckMute;
            SoundManager.GetInstance().mute = _mute;
            ActiveButton(_confirmButtonImg).click = StartGame;
            ActiveButton(_moreButtonImg).click = MoreGame;
            ActiveButton(_shopButtonImg).click = OpenShop;
            ActiveButton(_LoadButtonImg).click = ContinueClearGame;
            ActiveButton(_signButtonImg).click = SignGame;
            ActiveButton(_leaderboardButtonImg).click = ShowLeaderboard;
            ActiveButton(_achievementButtonImg).click = OpenAchievement;

            _leaderboardButtonImg.gameObject.SetActive(GameManager.GetInstance().isUseLeaderboard);
            
            
            // These unconditional hides come after the leaderboard flag line, so both buttons stay
            // hidden whatever that flag is.
            _leaderboardButtonImg.gameObject.SetActive(false);
            _achievementButtonImg.gameObject.SetActive(false);

            string name = "Music";
            // The music is looked up by its id first, so awakening the menu again does not start a
            // second looping copy.
            if (!SoundManager.GetInstance().FindSound(name))
            {
                var soundShot = SoundManager.GetInstance().Play(Resources.Load<AudioClip>("ballXSounds/music"), true);
                soundShot.id = name;
            }

            _version.text = "v " + Application.version;

            // Fist_show_watch is reset to 0 and saved on every awake.
            PlayerPrefs.SetInt("Fist_show_watch", 0);
            PlayerPrefs.Save();
        }

        private void Start()
        {
            ChangeLanguage();
            AdsManager.CheckPoint("home_show");
        }

        private void ChangeLanguage()
        {
            // Labels are localized once in Start, which runs after OnAwake; the keys are used
            // exactly as written.
            LanguageMananger.Get(m_playText, "PlAY");
            LanguageMananger.Get(m_moreGameText, "MORE GAME");
            LanguageMananger.Get(m_signInText, "SIGN IN");
            LanguageMananger.Get(m_soundText, "SOUND");
            LanguageMananger.Get(m_shopText, "SHOP");
            LanguageMananger.Get(m_leaderboard, "Leaderboard");
            LanguageMananger.Get(m_achievement, "Achievement");
        }

        private void OpenShop(MyButton myButton)
        {
            var shop = Panel_Shop.GetInstance();
            // Clearing StartClose drops any close handler another panel left on the shared shop
            // instance.
            shop.StartClose = null;
            shop.gameObject.SetActive(true);
            shop.Open(true, true);
            AdsManager.CheckPoint("shop_entrance_click", "1");
            AdsManager.CheckPoint("shop_entrance_show", "1");
        }

        /// <summary>
        /// Toggles mute and counts the toggle toward the sound achievement when achievements are
        /// on. It then persists the state, shows a tip only when muting, and logs source 1 with
        /// state 1 for muted and 2 for unmuted.
        /// </summary>
        private void CheckMute(MyButton myButton)
        {
            if (GameManager.GetInstance().isShowAchievement)
            {
                AchievementManager.GetInstance().Add(AchievementType._soundNums);
            }
            _mute = !_mute;
            _muteGo.SetActive(_mute);
            _soundGo.SetActive(!_mute);
            SoundManager.GetInstance().mute = _mute;
            if (_mute)
            {
                PlayerPrefs.SetInt(muteID, 1);
            }
            else
            {
                PlayerPrefs.SetInt(muteID, 0);
            }
            PlayerPrefs.Save();

            if (_mute) Panel_Tip.Tip("MUTE");

            AdsManager.CheckPoint("sound_click", "1", _mute ? "1" : "2");
        }

        private void StartGame(MyButton myButton)
        {
            // Both entry points switch into game mode first. StartGame loads the turn save, while
            // ContinueClearGame loads the clear save.
            GameManager.GetInstance().InGame(true);
            GameManager.GetInstance().StartGame("SaveTurnData_ID");
            AdsManager.CheckPoint("home_play_click");
        }
        
        private void MoreGame(MyButton myButton)
        {
            AndroidManager.ShowMoreGamesAds();
            AdsManager.CheckPoint("moregame_click", "1");
        }
        private void ContinueClearGame(MyButton my)
        {
            GameManager.GetInstance().InGame(true);
            GameManager.GetInstance().StartGame("SaveClearData_ID");
        }

        private void SignGame(MyButton my)
        {
            var sign = Sign_Panel.GetInstance();
            // The sign-in panel is activated before Open, the same order used for the shop and
            // achievements.
            sign.gameObject.SetActive(true);
            sign.Open(true, true);
        }

        private void ShowLeaderboard(MyButton my)
        {
            LeaderboardManager.GetInstance().ShowLeaderboard();
        }

        private void OpenAchievement(MyButton my)
        {
            var achievement = Panel_Achievement.GetInstance();
            achievement.StartClose = null;
            achievement.gameObject.SetActive(true);
            achievement.Open(true, true);
        }
    }
}
