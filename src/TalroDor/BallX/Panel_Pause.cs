/*
 * Pause panel that suspends the remove-row button while open and shows a banner when banners are
 * enabled. It lets the player toggle mute through the shared Panel_Open key, and its main-menu
 * button restarts the game. Every second opening shows an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TalroDor.BallX
{

    public class Panel_Pause : PanelCore
    {
        private static Panel_Pause instance;
        [SerializeField] private Image _mainMenuBtn    = null;
        [SerializeField] private Image _continueBtn    = null;
        
        [SerializeField] private Image          _muteButtonImg       = null;
        [SerializeField] private GameObject      _muteGo    = null;
        [SerializeField] private GameObject      _soundGo   = null;
        private                  int            _showTimes;
        private                  bool           _mute;
        private readonly         int            SHOW_TIMES = 2;
        public static Panel_Pause GetInstance()
        {
            if(instance == null)
            {
                instance = Instantiate(Resources.Load<Panel_Pause>("panel/Panel_Pause"));
            }
            return instance;
        }

        protected override void OnAwake()
        {
            // Closes the panel, ends the grid game, clears the turn save and, 0.2 s later, starts
            // a fresh game through Invoke by method name.
            ActiveButton(_mainMenuBtn).click = (btn) =>
            {
                ClosePanel();
                Model_Grid.instance.GameOver(true);
                SaveTurnData.Clear();
                Invoke("ContinueGame", 0.2f);
                AdsManager.CheckPoint("replay_click");
            };
            ActiveButton(_muteButtonImg).click = CheckMute;
            _showTimes = 0;
        }

        /// <summary>
        /// Counts openings and shows an interstitial on each SHOW_TIMES-th one. With 2, the first
        /// open only counts, and the second shows the ad and resets the count to 0.
        /// </summary>
        private void ShowAds()
        {
            _showTimes++;
            if (_showTimes < SHOW_TIMES)
            {
                return;
            }

            _showTimes = 0;
            AdsManager.ShowInterstitial();
        }

        protected override void PrePareOpen()
        {
            if (Model_RemoveRowBtn.instance != null)
            {
                Model_RemoveRowBtn.instance.Pause(true);
            }

            if (GameManager.GetInstance().isUseBanner)
            {
                // With a banner, the mute button is moved to y = 200, keeping its x, before the
                // banner is shown.
                var point = _muteButtonImg.rectTransform.anchoredPosition;
                _muteButtonImg.rectTransform.anchoredPosition = new Vector2(point.x, 200);
                AndroidManager.ShowBanner(true);
            }
            // Mute state is reread from prefs on each open, so a change made in the main menu is
            // reflected here.
            _mute = PlayerPrefs.GetInt(Panel_Open.muteID) == 1;
            _muteGo.SetActive(_mute);
            _soundGo.SetActive(!_mute);
            SoundManager.GetInstance().mute = _mute;
            ShowAds();
        }

        private void ContinueGame()
        {
            GameManager.GetInstance().StartGame("SaveTurnData_ID");
        }

        private void CheckMute(MyButton myButton)
        {
            _mute = !_mute;
            _muteGo.SetActive(_mute);
            _soundGo.SetActive(!_mute);
            SoundManager.GetInstance().mute = _mute;
            if (_mute)
            {
                PlayerPrefs.SetInt(Panel_Open.muteID, 1);
            }
            else
            {
                PlayerPrefs.SetInt(Panel_Open.muteID, 0);
            }
            PlayerPrefs.Save();
            
            if (_mute) Panel_Tip.Tip("MUTE");

            // Logged with source 2, against source 1 from the main menu.
            AdsManager.CheckPoint("sound_click", "2", _mute ? "1" : "2");
        }



        /// <summary>
        /// Undoes PrePareOpen: it hides the banner and resumes the remove-row button.
        /// </summary>
        protected override void OnClose()
        {
            if (GameManager.GetInstance().isUseBanner)
            {
                AndroidManager.ShowBanner(false);
            }

            if (Model_RemoveRowBtn.instance != null)
            {
                Model_RemoveRowBtn.instance.Pause(false);
            }
        }
    }
}
