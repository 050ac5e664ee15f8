/*
 * Runs the character body's local effects: a two-stage jump on the local Y axis, a jump counter
 * that lights up particle stages and arms an attack at seven, an invincibility window after
 * resuming, and a death sequence per obstacle type. Character calls InitController before any
 * jump, because it sets the jump state and the per-height fall time. Collisions go out through
 * OnTriggerEnterAction, and death completion goes through the action handed to DeathAnimation.
 * SoundManager's singleton must exist when jumping or exploding.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalroDor.Spiral
{
    public class Controller : MonoBehaviour
    {
        Tween jumpTween;
        Tween jumpFallTween;
        /// <summary>
        /// Idle, FirstJump or SecondJump; only Idle and FirstJump accept a jump.
        /// </summary>
        JumpState jumpState;
        [SerializeField]GameObject explosionPrefab;
        [SerializeField]ParticleSystem bootCap;
        [SerializeField]ParticleSystem startInside;
        [SerializeField]ParticleSystem startOutSide;
        [SerializeField]ParticleSystem bootCapBomb;
        [SerializeField]MeshRenderer meshRenderer;
        [SerializeField]ParticleSystem trail;
        [SerializeField]float jumpHeight = 1f;
        [SerializeField]float jumpDuration = 0.5f;
        [SerializeField]float invincibleTime= 3f;
        /// <summary>
        /// Seconds of fall per unit of height, set in InitController and used to time the second
        /// jump's fall.
        /// </summary>
        float unitHeightTime;
        bool killedByObstacle=true;
        bool isInvincible=false;
        bool isAttack=false;
        [HideInInspector]public bool isDead=false;
        public System.Action<GameObject> OnTriggerEnterAction;
        public System.Action OnDeathAnimationCompleteAction;
        /// <summary>
        /// Successful jumps since the last attack, held to at most 7.
        /// </summary>
        private int jumpTimes;
        Color yelloColor;
        void Awake()
        {

        }
        /// <summary>
        /// Overrides the inspector jump duration with 0.2 s, so unitHeightTime is 0.2 / 1.7, about
        /// 0.118 s per unit.
        /// </summary>
        public void InitController()
        {
            this.gameObject.SetActive(true);
            bootCap.gameObject.SetActive(false);
            jumpDuration = 0.2f;
            unitHeightTime = jumpDuration/Consts.Jump_JumpHeight;
            jumpState = JumpState.Idle;
        }
        /// <summary>
        /// Only Spikes, Wall and Hole start a sequence; for any other type the action is stored but
        /// never called.
        /// </summary>
        public void DeathAnimation(FloorObstacleType _obstacleType,System.Action _action)
        {
            OnDeathAnimationCompleteAction = _action;
            if (_obstacleType == FloorObstacleType.Spikes ||_obstacleType == FloorObstacleType.Wall)
            {
                SetModeExplosion();
            }
            else if (_obstacleType == FloorObstacleType.Hole)
            {
                SetModeDeath();
            }
        }
        private void SetModeDeath()
        {
            isDead = true;
            // Stops tweens on the parent and on this transform so travel and jump movement cannot
            // fight the fall.
            this.transform.parent.DOKill();
            this.transform.DOKill();
            DoActionDeath();
        }
        private void SetModeExplosion()
        {
            this.transform.parent.DOKill();
            this.transform.DOKill();
            // The explosion is parented to this body and the mesh is hidden; the completion action
            // then runs right away, in the same call.
            Instantiate(explosionPrefab,this.transform.position,Quaternion.identity,this.transform);
            this.transform.GetComponent<MeshRenderer>().enabled = false;
           SoundManager.instance.PlaySound(SoundType.Explosion);
            isDead = false;
            if(OnDeathAnimationCompleteAction != null) {
                OnDeathAnimationCompleteAction();
            }
        }
        private void DoActionDeath()
        {
            // Hole deaths sink 4 units below local zero over one second and then explode, so their
            // completion action comes about a second later.
            this.transform.DOLocalMoveY(-4f,1f).SetEase(Ease.InBack).OnComplete(()=>{
                SetModeExplosion();
            });
        }
        public void Jump()
        {
            // The first press rises to jumpHeight and falls back, each over jumpDuration, and
            // returns to Idle on landing.
            if (jumpState == JumpState.Idle)
            {
                SoundManager.instance.PlaySound(SoundType.Jump);
                ParticleManager.instance.CreateBoom(this.transform.position);
                jumpState = JumpState.FirstJump;
                CreatJumpDoTween(jumpHeight,jumpDuration,jumpHeight,jumpDuration,()=>{
                    jumpState = JumpState.Idle;
                });
            }
            else if (jumpState == JumpState.FirstJump)
            {
                SoundManager.instance.PlaySound(SoundType.Jump);
                jumpState = JumpState.SecondJump;
                ParticleManager.instance.CreateBoom(this.transform.position);
                // Killing both tweens stops the first arc mid-air, and the second peak is measured
                // from the current height. With jumpHeight 1 at local y 0.6, the peak is 1.6 and
                // the fall takes about 0.118 * 1.6 = 0.19 s.
                jumpTween.Kill();
                jumpFallTween.Kill();
                float fallHeight = jumpHeight + this.transform.localPosition.y ;
                CreatJumpDoTween(fallHeight,jumpDuration,fallHeight,unitHeightTime*fallHeight,()=>{
                    jumpState = JumpState.Idle;
                });
            }
            else
            {
                // A third press while airborne is ignored and does not count.
                return;
            }
            // Counts 3, 5 and 7 each turn on one effect stage, and 7 arms the attack; later jumps
            // clamp back to 7, so the stage code runs once.
            jumpTimes++;
            if (jumpTimes == 3)
            {
                startInside.gameObject.SetActive(true);
                startInside.Play();
                trail.gameObject.SetActive(true);
                trail.Play();
            }
            else if (jumpTimes == 5)
            {
                startOutSide.gameObject.SetActive(true);
                startOutSide.Play();
            }
            else if (jumpTimes == 7)
            {
                bootCap.gameObject.SetActive(true);
                bootCap.Play();
                isAttack = true;
            }
            else if (jumpTimes > 7)
            {
                jumpTimes = 7;
            }
        }
        /// <summary>
        /// Collisions are ignored unless Character has set the action.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (OnTriggerEnterAction != null)
            {
                OnTriggerEnterAction(other.gameObject);
            }
        }

        /// <summary>
        /// Starts a timed invincibility window with a yellow tint and all attack effects shown.
        /// </summary>
        public void ResumeController(){
            TrailPlay();
            isInvincible = true;
            yelloColor = new Color(1f,0.78039217f,0.30980393f);
            AlertColor(yelloColor);
            ShowAttackParticle();
            StartCoroutine(RemoveInvincibility());
        }
        IEnumerator RemoveInvincibility()
        {
            // The tint lightens by 0.001 per channel on each tween update, not per second, so the
            // fade speed depends on frame rate; green needs about 220 updates to reach 1.
            this.transform.DOShakeScale(invincibleTime,0.2f,10,0f).OnUpdate(()=>{
                yelloColor.r += 0.001f;
                yelloColor.g += 0.001f;
                yelloColor.b += 0.001f;
                if (yelloColor.r>=1)
                {
                    yelloColor.r=1;
                }
                if (yelloColor.g>=1)
                {
                    yelloColor.g=1;
                }
                if (yelloColor.b>=1)
                {
                    yelloColor.b=1;
                }
                AlertColor(yelloColor);
            });
            // When the window ends, the tint resets to white and the attack stays armed with the
            // counter at 7.
            yield return new WaitForSeconds(invincibleTime);
            isInvincible = false;
            AlertColor(Color.white);
            jumpTimes = 7;
            isAttack = true;
        }
        public void SetColor(Color _color)
        {
            if (meshRenderer != null)
            {
                meshRenderer.material.SetColor("_RimColor",_color);
            }
            // Particle module structs write through to the system, so setting fields on these
            // local copies changes the trail.
            var main = trail.main;
            main.startColor = _color;
            var colorOverLifetimeMoudle = trail.colorOverLifetime;
            Gradient gradient = new Gradient();
            // The colour holds from the start through 0.5 and 0.7, then blends to black at 0.9;
            // alpha rises from 0 to full at mid-life and then fades out.
            gradient.SetKeys(
            new GradientColorKey[]
            { 
                new GradientColorKey(_color, 0.5f),
                new GradientColorKey(_color, 0.7f), 
                new GradientColorKey(Color.black, 0.9f) },
            new GradientAlphaKey[] 
            { 
                new GradientAlphaKey(0,0),
                new GradientAlphaKey(0.3f,0.1f),
                new GradientAlphaKey(1,0.5f),
                new GradientAlphaKey(0.3f,0.65f),
                new GradientAlphaKey(0.04f,0.8f),
            }
        );
            colorOverLifetimeMoudle.color = gradient;
        }
        public void TrailPlay()
        {
            // Activates and starts the trail only when needed, so repeated calls do not restart
            // it.
            if (!trail.gameObject.activeSelf)
            {
                trail.gameObject.SetActive(true);
            }
            if (!trail.isEmitting)
            {
                trail.Play();
            }
        }
        public void Pause()
        {
            TrailStop();
        }
        public void TrailStop(){
            if (!trail.isStopped)
            {
                trail.Stop();
            }
        }
        public bool GetIsInvincible(){
            return isInvincible;
        }
        /// <summary>
        /// Spends the charge: clears the counter and all build-up effects, then plays the bomb
        /// particle.
        /// </summary>
        public void Attack()
        {
            isAttack = false;
            jumpTimes=0;
            bootCap.gameObject.SetActive(false);
            bootCap.Stop();
            startInside.gameObject.SetActive(false);
            startInside.Stop();
            startOutSide.gameObject.SetActive(false);
            startOutSide.Stop();
            TrailStop();
            bootCapBomb.Play();
        }
        public bool IsAttack(){
            return isAttack;
        }
        /// <summary>
        /// Shows every stage at once and arms the attack without touching the counter.
        /// </summary>
        public void ShowAttackParticle(){
            startInside.gameObject.SetActive(true);
            startInside.Play();
            startOutSide.gameObject.SetActive(true);
            startOutSide.Play();
            bootCap.gameObject.SetActive(true);
            bootCap.Play();
            TrailPlay();
            isAttack = true;
        }
        public int GetJumpTimes(){
            return jumpTimes;
        }
        void AlertColor(Color _color)
        {
            if (meshRenderer != null)
            {
                // Tints the main colour property; SetColor sets the rim colour instead.
                meshRenderer.material.SetColor("_MainColor",_color);
            }
        }
        private void CreatJumpDoTween(float jumpHeight,float jumpDuration,float fallHeight,float fallDuration,System.Action OnFallCompleteAction = null)
        {
           // The fall tween is built only when the rise completes, so killing jumpTween first also
           // prevents the fall; the callback is invoked without a null check.
           jumpTween = this.transform.DOLocalMoveY(jumpHeight,jumpDuration).SetEase(Ease.OutQuad).OnComplete(()=>{
               jumpFallTween = this.transform.DOLocalMoveY(0.0f,fallDuration).SetEase(Ease.InQuad).OnComplete(()=>{
                    OnFallCompleteAction();
               });
           });
            
        }
    }
}
