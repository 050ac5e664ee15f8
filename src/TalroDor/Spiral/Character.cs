/*
 * Drives the character along the spiral by chaining DOTween moves: each move to the next floor
 * from LevelManager starts the next one when it completes, until no floor remains. Reaching a
 * floor with an obstacle triggers the score callback at the start of the following move. Jumping,
 * pausing, attack and death effects are handed to the Controller, which must be wired in the
 * inspector.
 */
using DG.Tweening;
using UnityEngine;

namespace TalroDor.Spiral
{
    public class Character : MonoBehaviour
    {
        [SerializeField] Vector3 endScale;
        [SerializeField] Controller controller;
        private System.Action OnAddScoreAction;
        
        [SerializeField]
        public static float travelDuration=0.15f;
        [SerializeField]float OFFSET_Y=0.38f;
        [SerializeField]float OFFSET_Z=0.1568625f;
        [SerializeField]float initialScaleDuration = 1f;
        [SerializeField]float jumpHeight = 1f;
        [SerializeField]float jumpDuration = 0.5f;
        [SerializeField]float fallingSpeed = 5f;
        [SerializeField]float invincibleTime = 3f;
        public Tween moveTween;
        private bool isAddScore = false;
        private bool isInAir;
        public void InitCharacter()
        {
            // The zero-duration scale snaps the character to zero so the grow-in starts from
            // nothing; the controller and the travel chain start only when the grow-in finishes.
            this.transform.DOScale(Vector3.zero,0f);
            this.transform.DOScale(endScale,initialScaleDuration).SetEase(Ease.InBack).OnComplete(()=>{
                controller.InitController();
                StartNewTravel();
            });
        }
        private void StartNewTravel(){
            // The flag was set when the floor just reached has an obstacle, so the score is given
            // when leaving it; with no callback set, the flag stays on.
            if (isAddScore)
            {
                if (OnAddScoreAction != null)
                {
                    OnAddScoreAction();
                    isAddScore = false;
                }
            }
            var floor = LevelManager.instance.GetNextSpiralFloor();
            // A null floor ends the chain: no tween is created and moveTween keeps the last,
            // finished one.
            if (floor == null)
            {
                return;
            }
            if (floor.GetObstacleType() != FloorObstacleType.None)
            {
                isAddScore = true;
            }
            var endPosition = floor.transform.position;
            endPosition.y += OFFSET_Y; 
            endPosition.z -= OFFSET_Z;
            // Fixed update ties the movement to physics steps, and each leg takes travelDuration
            // no matter the distance.
            moveTween =this.transform.DOMove(endPosition,travelDuration)
                .OnComplete(StartNewTravel).SetUpdate(UpdateType.Fixed).SetEase(Ease.Linear);
        }
        public void Jump(){
            controller.Jump();
        }
        public void Pause(){
            moveTween.Pause();
            controller.Pause();
        }
        public void Resume(){
            moveTween.Play();
            controller.ResumeController();
        }
        public void PlayDeathAnimation(FloorObstacleType _obstacleType,System.Action _deathCompleteAction)
        {
            controller.DeathAnimation(_obstacleType,_deathCompleteAction);
        }
        public void SetOnTriggerEnterAction(System.Action<GameObject> _triggerEnterAction){
            controller.OnTriggerEnterAction = _triggerEnterAction;
        }
        public void SetAddScoreAction(System.Action _onAddScoreAction)
        {
            OnAddScoreAction = _onAddScoreAction;
        }
        public bool IsInvincible(){
            return controller.GetIsInvincible();
        }
        public bool IsAttack(){
            return controller.IsAttack();
        }
        public void Attack(){
            controller.Attack();
        }
        public void ShowAttackParticle(){
            controller.ShowAttackParticle();
        }
        public int GetCharacterLevel(){
            // Returns the jump counter, which Controller caps at 7.
            return controller.GetJumpTimes();
        }
    }
}
