/*
 * Game-over popup that pulses its text, shows the stored best score and reloads the active scene
 * when closed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TalroDor.Spiral
{
    public class RestartPopup : Popup
    {
        [SerializeField]
        private Text describeText;

        [SerializeField]
        private Text bestScoreTxt;

        private Tween tween;

        void Start()
        {
            // Closing the popup through EndPopup runs OnRestartBtn, which is public and can also
            // be called directly.
            OnEndComplete = OnRestartBtn;
            if (tween == null)
            {
                tween = describeText.transform.DOScale(new Vector3(1.05f, 1.05f, 1f), 0.5f)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
                tween.SetAutoKill(false)
                    .Play();
            }
            else
            {
                tween.Play();
            }

            // Shows 0 when no high score is stored.
            bestScoreTxt.text = "Best : " + PlayerPrefs.GetInt(Consts.PLAYERPREFS_HIGHSCORE, 0);
        }
        public void OnRestartBtn()
        {
            tween.Kill();
            // Same one-in-three chance as ContinuePopup: Random.Range(0, 3) returns 0, 1 or 2.
            if (UnityEngine.Random.Range(0, 3) == 2)
            {
                AdManager.instance.ShowInterstital(null);
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
