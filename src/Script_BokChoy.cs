/*
 * Runs a stationary monster that faces the player and plays its attack animation while a child
 * range component reports the player inside. When hit it flashes red, and after dying it fades out
 * and is removed. Update reacts each frame to the damage-flash flag with its timer t, the dying
 * flag, and range.inRange. triggerAttackedAnimation is the only code that lowers health and sets
 * those flags. At zero health the Animator is sent to "burned", and Update waits for that clip to
 * play before fading and destroying the object.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Script_BokChoy : MonoBehaviour
{
    private Script_LevelManager levelManager;
    private ParticleSystem hitParticle;

    private Script_MonsterRange range;
    
    private Animator animator;

    private bool playDyingAnimation;
    private bool playDamagedAnimation;

    private GameObject player;
    
    /// <summary>
    /// Starts at 5. Each hit subtracts its damage, and the death path runs at or below zero.
    /// </summary>
    private int healthPoint;
    /// <summary>
    /// Flash progress from 0 to 1. With duration 0.1 the red-to-white fade takes about 0.1 s; at 60
    /// fps t grows by 0.0167 / 0.1 ≈ 0.17 per frame, so it finishes in about six frames.
    /// </summary>
    private float t;
    private float duration;

    private AudioSource audio;

    private AudioClip damaged;

    private AudioClip dead;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();

        damaged = Resources.Load<AudioClip>("Audio/Monster/BokChoy/Damage");

        dead = Resources.Load<AudioClip>("Audio/Monster/BokChoy/Dead");

        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();

        hitParticle = transform.Find("Hit").GetComponent<ParticleSystem>();

        range = GetComponentInChildren<Script_MonsterRange>();

        healthPoint = 5;

        playDyingAnimation = false;
        playDamagedAnimation = false;

        t = 0;
        duration = 0.1f;

        animator = GetComponentInChildren<Animator>();

        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (playDamagedAnimation)
        {
            Skeleton skeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
            skeleton.SetColor(Color.Lerp(Color.red, Color.white, t));
            if (t < 1)
            {
                t += Time.deltaTime / duration;
            }
            else if (t >= 1)
            {
                t = 0;
                playDamagedAnimation = false;
            }
        }

        if (playDyingAnimation)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("burned"))
            {
                // The fade waits until the burned clip is at least 90% played and no transition is
                // running, so the death animation is seen before the body disappears.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
                {
                    Skeleton skeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
                    if (skeleton.a > 0)
                    {
                        // Alpha drops by 0.7 per second, so a fade from full opacity takes about
                        // 1.4 s.
                        skeleton.a -= 0.7f * Time.deltaTime;
                    }

                    if (skeleton.a <= 0)
                    {
                        Destroy(gameObject);
                        playDyingAnimation = false;
                    }
                }

            }
        }
        else if (range != null)
        {
            if (range.inRange)
            {
                playerInRange();

                // A localScale.x of -1 faces right and 1 faces left. The flip only happens from
                // exactly ±1, so any other scale is left unchanged.
                if (player.transform.position.x > this.transform.position.x)
                {
                    if (transform.localScale.x == 1)
                    {
                        transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
                    }
                }
                else
                {
                    if (transform.localScale.x == -1)
                    {
                        transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                    }
                }
            }
            else
            {
                playerOutOfRange();
            }
        }
        else
        {
            animator.SetBool("Attack", false);
        }
    }

    void playerInRange()
    {
        animator.SetBool("Attack", true);
    }

    void playerOutOfRange()
    {
        animator.SetBool("Attack", false);
    }

    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;
        playDamagedAnimation = true;

        if (!playDyingAnimation)
        {
            // Rewinding the system to time zero before Play restarts the hit burst even if an
            // earlier one is still running. This is skipped once the monster is dying.
            hitParticle.Simulate(0, true, true);
            hitParticle.Play(true);
        }

        if (healthPoint <= 0)
        {
            levelManager.monstersKilled++;

            audio.PlayOneShot(dead, 0.6f);

            animator.SetTrigger("Burned");
            playDyingAnimation = true;

            // After death the collider is switched off, so the body no longer takes part in 2D
            // physics contacts while it fades.
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            audio.PlayOneShot(damaged, 0.6f);
        }
    }
}
