/*
 * Runs one play session. StartGame hooks the character's trigger and score callbacks, colours the
 * controller and records the start height; after that, each mouse press makes the character jump
 * while playing. Triggers are routed by tag: obstacles end play unless the character is invincible
 * or attacking, the level end saves the next level and reloads the scene, and a next-background
 * trigger advances the backgrounds. The first fatal hit offers the continue popup, and a later one
 * plays the death animation and then the restart popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalroDor.Spiral
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened GameManager.
        /// </summary>
        public static GameManager instance = null;

        [SerializeField]
        private Character character;
        [SerializeField]
        private Controller controller;
        [SerializeField]
        private ContinuePopup continuePopup;
        [SerializeField]
        private RestartPopup restartPopup;
        [SerializeField]
        private MarkManager markManager;
        [SerializeField]
        private Text scoreText;
        [SerializeField]
        private float plyHeight = 3.83f;

        private bool isPlaying;
        /// <summary>
        /// Allows one continue per scene load. Reloading the scene at level end creates a fresh
        /// GameManager with this flag cleared.
        /// </summary>
        private bool isContinued;
        private int score;
        private float startHeight;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (isPlaying && Input.GetMouseButtonDown(0))
            {
                character.Jump();
            }
        }

        public void StartGame()
        {
            character.SetOnTriggerEnterAction(OnCharacterTriggerEnter);
            character.SetAddScoreAction(OnAddScore);
            controller.SetColor(LevelManager.instance.GetFloorColor());
            startHeight = character.transform.position.y;
            character.InitCharacter();
            isPlaying = true;
        }

        private void OnCharacterTriggerEnter(GameObject other)
        {
            if (!isPlaying)
            {
                return;
            }
            if (other.tag == Consts.TAG_OBSTACLE)
            {
                OnObstacle(other);
            }
            else if (other.tag == Consts.TAG_LEVELEND)
            {
                isPlaying = false;
                character.Pause();
                LevelManager.instance.DestroyLevelEnd();
                PlayerPrefs.SetInt(Consts.PLAYERPREF_CURRENT_LEVEL, LevelManager.instance.GetCurrentLevel() + 1);
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else if (other.tag == Consts.TAG_BACKGROUND_NEXT)
            {
                LevelManager.instance.GetBackgroundGardientColor().Reset();
                LevelManager.instance.AddNextBackground();
            }
        }

        private void OnObstacle(GameObject obstacle)
        {
            if (character.IsInvincible())
            {
                return;
            }
            if (character.IsAttack())
            {
                character.Attack();
                // An attacking character breaks through: the obstacle is hidden and play goes on.
                obstacle.SetActive(false);
                return;
            }
            isPlaying = false;
            if (!isContinued)
            {
                isContinued = true;
                character.Pause();
                continuePopup.StartPopup(OnContinue);
            }
            else
            {
                character.PlayDeathAnimation(obstacle.GetComponent<Obstacle>().obstacleType, restartPopup.StartPopup);
            }
        }

        /// <summary>
        /// isReward is ignored, so a rewarded continue and a plain continue both resume play the
        /// same way.
        /// </summary>
        private void OnContinue(bool isReward)
        {
            isPlaying = true;
            character.Resume();
        }

        private void OnAddScore()
        {
            score++;
            scoreText.text = score.ToString();
            SoundManager.instance.PlaySound(SoundType.Score);
            PlayerPrefs.SetInt(Consts.PLAYERPREF_LAST_SCORE, score);
            if (score > PlayerPrefs.GetInt(Consts.PLAYERPREFS_HIGHSCORE, 0))
            {
                PlayerPrefs.SetInt(Consts.PLAYERPREFS_HIGHSCORE, score);
            }
            // This is the share of the whole level descended so far. For example, 2 plies of 3.83
            // with the character 3.83 below its start give 3.83 / 7.66 = 0.5.
            markManager.NoniusMove((startHeight - character.transform.position.y) / (LevelManager.instance.GetTotalPlies() * plyHeight));
        }
    }
}
