/*
 * Shows a rate prompt at intervals counted by CheckOut calls, until the player taps it once. That
 * tap is remembered in PlayerPrefs, opens the app's store page and shrinks the prompt away.
 * CheckOut decides and hides the prompt, and ShowBtn then reveals the object only if that decision
 * was yes.
 */
using UnityEngine;
using TalroDor.Utils;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TalroDor.BallX
{
    public class Rate : MonoBehaviour
    {
        public static Rate instance;

        private const string RATE_ID = "RATE_ID";

        public int rateTimesFirst = 2;
        public int rateTimes = 3;
        private int _currentRateTimes = 0;

        [SerializeField]
        private UnityEngine.UI.Image _btn;

        private bool _isAlreadyRate;
        private bool _showBtn;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            _isAlreadyRate = (PlayerPrefs.GetInt(RATE_ID, 0) == 0)? false : true;

            ActiveButton(_btn).click = RateUs;
            // The object starts hidden, and ShowBtn is the only path here that activates it again.
            this.gameObject.SetActive(false);
            _showBtn = false;
        }

        public bool CheckOut()
        {
            _showBtn = false;
            this.gameObject.SetActive(false);
            if (_isAlreadyRate) return false;

            // With the defaults 2 and 3, the second call returns true. Counting then restarts, and
            // every third call after it returns true (calls 5, 8 and so on).
            rateTimesFirst--;
            if (rateTimesFirst == 0)
            {
                _showBtn = true;
                return true;
            }
            else if (rateTimesFirst < 0)
            {
                _currentRateTimes++;
                if (_currentRateTimes >= rateTimes)
                {
                    _currentRateTimes = 0;
                    _showBtn = true;
                    return true;
                }
            }

            return false;
        }


        public void ShowBtn()
        {
            if (!_showBtn) return;

            // Scale is restored because RateUs tweens it to 0.
            transform.localScale = Vector3.one;
            this.gameObject.SetActive(true);
        }

        void RateUs(MyButton button)
        {
            // The flag is set and saved before the page opens, so every later CheckOut returns
            // false.
            if (_isAlreadyRate) return;
            _isAlreadyRate = true;

            PlayerPrefs.SetInt(RATE_ID, 1);
            PlayerPrefs.Save();

            string link = string.Format("https://play.google.com/store/apps/details?id={0}", WWW.EscapeURL(Application.identifier));
            Application.OpenURL(link);

            transform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
        }

        protected MyButton ActiveButton(UnityEngine.UI.Image image, AudioClip sound = null)
        {
            // Reuses an existing MyButton so repeated calls don't stack components.
            MyButton button = image.GetComponent<MyButton>();
            if (button == null)
            {
                button = image.gameObject.AddComponent<MyButton>();
            }

            if (sound != null)
                button.mClickSound = sound;

            return button;
        }
    }
}
