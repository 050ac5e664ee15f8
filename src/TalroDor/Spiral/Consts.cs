/*
 * Holds shared string keys for object tags and PlayerPrefs entries, plus tuning constants for
 * movement, jumping and timed effects; SoundManager reads the sound switch key and Controller
 * reads the jump height.
 */
using UnityEngine;

namespace TalroDor.Spiral
{
    public class Consts : MonoBehaviour
    {
        #region TAG
        public const string TAG_FLOOR = "Floor";
        public const string TAG_FLOORVISIBLE = "FloorVisible";
        public const string TAG_SCORETRIGGER = "AddScore";
        public const string TAG_OBSTACLE = "Obstacle";
        public const string TAG_BACKGROUND_CURRENT = "CurrentBackground";
        public const string TAG_BACKGROUND_NEXT= "NextBackground";
        public const string TAG_LEVELEND = "LevelEnd";
        #endregion

        #region PLAYERPREF

        public const string PLAYERPREF_LAST_SCORE = "LASTSCORE";
        public const string PLAYERPREFS_HIGHSCORE = "BESTSCORE";
        public const string PLAYERPREF_CURRENT_LEVEL = "current_level";
        /// <summary>
        /// Stores 1 for sound on and 0 for off; SoundManager creates it as 1 when it is absent.
        /// </summary>
        public const string PLAYERPREF_SOUNDSWITCH = "SoundSwitch";



        #endregion

        #region Controller
        public const float Move_TralDuration=0.15f;
        public const float Move_OFFSET_Y=0.35f;
        public const float Move_OFFSET_Z=0.1568625f;
        /// <summary>
        /// Controller divides its jump duration by this to get the fall time per unit of height, so
        /// it must stay nonzero.
        /// </summary>
        public const float Jump_JumpHeight = 1.7f;
        public const float Jump_JumpDuration = 0.4f;
        public const float Invincible_Time = 3f;
        public const float Continue_Duration = 3f;
        public const float Props_Duration = 10f;
        #endregion
    }
}
