/*
 * Offers a continue after the player fails. StartPopup stores the caller's callback and restarts
 * the pulsing button and text; after a short delay it enables restart and runs a countdown that
 * drains the fill image. Watching a rewarded ad sets isReward and closes the popup, which hands
 * true to the stored callback while keeping the tweens for reuse. Any other close kills the tweens
 * and reloads the active scene.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.Spiral
{
    public class ContinuePopup : Popup
    {
        [SerializeField]
        private Text bestScoreText;

        [SerializeField]
        private Text describeText;

        [SerializeField]
        private Image FillImage;

        [SerializeField]
        private RectTransform continueButton;

        [SerializeField]
        private GameObject maskImage;

        [SerializeField]
        private Button restartButton;

        private DG.Tweening.Tween scaleTween = null;
        private DG.Tweening.Tween textScaleTween = null;

        /// <summary>
        /// Invoked at most once per opening, then cleared.
        /// </summary>
        private Action<bool> onRewardedVideoSuccess;

        private bool isReward;

        public void StartPopup(Action<bool> _onRewardedVideoSuccess)
        {
            // Restart stays disabled until 0.5 seconds after the popup opens.
            restartButton.interactable = false;
            if (scaleTween == null)
            {
                scaleTween = continueButton
                    .DOScale(new Vector3(0.85f, 0.85f, 0.8f), 0.5f)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
                scaleTween.SetAutoKill(false)
                    .Play();
            }
            else
            {
                scaleTween.Play();
            }

            if (textScaleTween == null)
            {
                textScaleTween = describeText.transform.DOScale(new Vector3(1.05f, 1.05f, 1f), 0.5f)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
                textScaleTween.SetAutoKill(false)
                    .Play();
            }
            else
            {
                textScaleTween.Play();
            }

            maskImage.SetActive(true);

            bestScoreText.text = "Best : " + PlayerPrefs.GetInt(Consts.PLAYERPREFS_HIGHSCORE, 0);

            onRewardedVideoSuccess = _onRewardedVideoSuccess;

            OnStartComplete = OnStartCompleteCallback;
            OnEndComplete = OnEndCompleteCallback;

            // Cleared before each opening so a previous reward cannot skip the reload path.
            isReward = false;
            // Base StartPopup calls OnStartCompleteCallback immediately, so the callbacks must be
            // assigned first.
            StartPopup();
        }

        private void OnStartCompleteCallback()
        {
            Timer.instance.CreateTimer(0.5f).OnComplete(() =>
            {
                restartButton.interactable = true;
                Timer.instance.CreateTimer(Consts.Continue_Duration)
                .OnUpdate(OnTimerUpdate)
                .OnComplete(OnTimerComplete).Start();
            }).Start();
        }

        private void OnEndCompleteCallback()
        {
            // Paused rather than killed on the reward path so a later StartPopup can resume them.
            scaleTween.Pause();
            textScaleTween.Pause();

            if (isReward)
            {
                if (onRewardedVideoSuccess != null)
                {
                    onRewardedVideoSuccess(isReward);
                }
                onRewardedVideoSuccess = null;
            }
            else
            {
                scaleTween.Kill();
                textScaleTween.Kill();
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
        }

        public void OnAdRewardButtonPressed()
        {
            StopAllCoroutines();
            AdManager.instance.ShowVideo(OnAdRewardCallback);
        }

        private void OnAdRewardCallback(bool _isReward)
        {
            // A false result only hides the mask and leaves the popup open.
            if (_isReward == true)
            {
                isReward = _isReward;
                EndPopup();
            }
            else
            {
                maskImage.SetActive(false);
            }
        }

        private void OnTimerUpdate(float completeRatio)
        {
            // A ratio of 0.25 leaves the fill at 0.75, so the bar empties as the ratio grows.
            FillImage.fillAmount = 1 - completeRatio;
        }

        private void OnTimerComplete()
        {
            maskImage.SetActive(false);
        }

        public void OnRestartButtonPressed()
        {
            // Range(0, 3) yields 0, 1 or 2, so the interstitial shows about one time in three;
            // EndPopup then takes the reload path because isReward is false.
            if (UnityEngine.Random.Range(0, 3) == 2)
            {
                AdManager.instance.ShowInterstital(null);
            }
            EndPopup();
        }
    }
}
