/*
 * Keeps one SoundManager instance that plays a jump, explosion or score clip, unless the sound
 * switch stored in PlayerPrefs is 0; the switch defaults to on.
 */
namespace TalroDor.Spiral
{
    using UnityEngine;

    public class SoundManager : MonoBehaviour
    {
        public AudioSource onJumpSource;
        public AudioSource explosionSource;
        public AudioSource onScoreSource;
        public static SoundManager instance=null;
        bool isPlay = true;
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // A second instance destroys its own object, though the rest of Awake still runs.
                Destroy(this.gameObject);
            }
            if (!PlayerPrefs.HasKey(Consts.PLAYERPREF_SOUNDSWITCH))
            {
                PlayerPrefs.SetInt(Consts.PLAYERPREF_SOUNDSWITCH,1);
            }
        }
        public void PlaySound(SoundType soundType)
        {
            // The switch is read on every call, so toggling takes effect at once.
            if (PlayerPrefs.GetInt(Consts.PLAYERPREF_SOUNDSWITCH) == 0)
            {
                return;
            }
            if (soundType == SoundType.Jump)
            {
                onJumpSource.Play();
            }
            else if (soundType == SoundType.Explosion)
            {
                explosionSource.Play();
            }
            else if (soundType == SoundType.Score)
            {
                onScoreSource.Play();
            }
        }
        public void SoundSwitch(){
            // Any stored value other than 1 becomes 1, and 1 becomes 0.
            PlayerPrefs.SetInt(Consts.PLAYERPREF_SOUNDSWITCH,PlayerPrefs.GetInt(Consts.PLAYERPREF_SOUNDSWITCH) == 1 ? 0 : 1);
        }
    }
}
