/*
 * Title popup that pulses its prompt text, shows the sound state and starts the game when closed
 * by the play button.
 */
using TalroDor.Spiral;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartGamePopup : Popup
{
    [SerializeField]
    private Text clickText;
    [SerializeField]
    private Image soundImage;
    [SerializeField]
    Sprite soundOn;
    [SerializeField]
    Sprite sound;

    private DG.Tweening.Tween tween;

    void Start()
    {
        if (tween == null)
        {
            // Scales to 1.05 and back every 0.5 seconds forever; auto-kill is off so the same
            // tween can be replayed.
            tween = clickText.transform.DOScale(new Vector3(1.05f, 1.05f, 1f), 0.5f)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
            tween.SetAutoKill(false)
                .Play();
        }
        else
        {
            tween.Play();
        }
        // Closing the popup kills the pulse and calls GameManager.StartGame.
        this.OnEndComplete = OnEndPopupComplete;

        if(PlayerPrefs.GetInt(Consts.PLAYERPREF_SOUNDSWITCH) == 1)
        {
            soundImage.sprite = soundOn;
        }
        else
        {
            soundImage.sprite = sound;
        }
    }

    public void OnPlayButtonPressed()
    {
        EndPopup();
    }

    private void OnEndPopupComplete()
    {
        tween.Kill();
        GameManager.instance.StartGame();
    }

    public void OnSoundButtonPressed()
    {
        SoundManager.instance.SoundSwitch();
        // The icon is reread from PlayerPrefs after SoundSwitch, where a stored 1 means sound on.
        if (PlayerPrefs.GetInt(Consts.PLAYERPREF_SOUNDSWITCH) == 1)
        {
            soundImage.sprite = soundOn;
        }
        else
        {
            soundImage.sprite = sound;
        }
    }
}
