/*
 * Moves a walking monster back and forth between waypoint triggers and handles its damage and
 * death. While the monster is alive, Update pushes the Rigidbody2D horizontally at moveVelocity
 * each frame and keeps its vertical velocity, so gravity still applies. Touching an object whose
 * name contains WayPointA or WayPointB halts it and starts a coroutine that, after 3 s, flips its
 * facing and walks the other way. triggerAttackedAnimation lowers health from 3. The killing hit
 * stops that coroutine, the body and every playing child particle system before the fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Script_FatCactus : MonoBehaviour {
    Script_LevelManager levelManager;
    ParticleSystem hitParticle;

    Animator animator;
    bool playDyingAnimation, playDamagedAnimation;
    /// <summary>
    /// This starts at 0 and Start never sets it, so the cactus stands still until it first reaches
    /// a waypoint and the 3 s wait ends.
    /// </summary>
    float moveVelocity;
    public float moveSpeed;

    int healthPoint;

    float t;
    float duration;

    AudioSource audio;
    AudioClip damaged, dead;

    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
        damaged = Resources.Load("Audio/Monster/ForestSpirit/Damage") as AudioClip;
        dead = Resources.Load("Audio/Monster/ForestSpirit/Dead") as AudioClip;

        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        hitParticle = transform.Find("Hit").GetComponent<ParticleSystem>();
        healthPoint = 3;
        playDyingAnimation = false;
        playDamagedAnimation = false;
        t = 0;
        duration = 0.1f;
        animator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update () {

        if (playDamagedAnimation)
        {
            Spine.Skeleton skeleton = GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton;

            skeleton.SetColor(Color.Lerp(Color.red, Color.white, t));

            if (t < 1f) {
                t += Time.deltaTime / duration;
            }
            else if(t >= 1f)
            {
                t = 0;
                playDamagedAnimation = false;
            }
        }

        if (playDyingAnimation)
        {
            // Either the damage state or the burn2 state counts as the death animation. The fade
            // starts at 90% through it and removes 0.7 alpha per second.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("damage") || animator.GetCurrentAnimatorStateInfo(0).IsName("burn2"))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
                {
                    Spine.Skeleton skeleton = GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton;

                    if (skeleton.a > 0)
                    {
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
        else
        {
            // Fetches the Rigidbody2D each frame and replaces only the x velocity.
            GetComponent<Rigidbody2D>().velocity = new Vector2(moveVelocity, GetComponent<Rigidbody2D>().velocity.y);
        }
    }

    /// <summary>
    /// Started by name so that triggerAttackedAnimation can stop it with StopCoroutine(string).
    /// Scale 1 becomes -1 with velocity +moveSpeed, moving right; any other scale becomes 1 with
    /// -moveSpeed. With moveSpeed 2, a cactus at scale 1 leaves the waypoint toward +x at 2 units
    /// per second.
    /// </summary>
    IEnumerator waitFlipAndMoveFatCactus()
    {
        yield return new WaitForSeconds(3);
        animator.SetBool("Walk", true);
        if (transform.localScale.x == 1)
        {
            moveVelocity = moveSpeed;

            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            moveVelocity = -moveSpeed;

            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;

        playDamagedAnimation = true;

        if (!playDyingAnimation)
        {
            hitParticle.Simulate(0f, true, true);
            hitParticle.Play(true);
        }

        if (healthPoint <= 0)
        {
            audio.PlayOneShot(dead, 0.5f);
            levelManager.monstersKilled += 1;
            // Stopping the coroutine keeps a pending 3 s wait from restarting the walk on a dead
            // cactus. Velocity is zeroed here because Update no longer writes it once the dying
            // flag is set.
            StopCoroutine("waitFlipAndMoveFatCactus");
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            animator.SetTrigger("Attacked");
            playDyingAnimation = true;
            GetComponent<BoxCollider2D>().enabled = false;

            // The Hit burst played just above is a child particle system, so this loop stops it
            // too.
            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
            {
                if (particle.isPlaying)
                {
                    particle.Stop(true);
                }
            }
        }
        else
        {
            audio.PlayOneShot(damaged, 0.5f);
        }
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        // Both waypoints act the same way: the direction the cactus then walks depends only on its
        // current scale, not on which waypoint it touched.
        if (hit.gameObject.name.Contains("WayPointA"))
        {
            moveVelocity = 0;
            animator.SetBool("Walk", false);
            StartCoroutine("waitFlipAndMoveFatCactus");
        }
        else if (hit.gameObject.name.Contains("WayPointB"))
        {
            moveVelocity = 0;
            animator.SetBool("Walk", false);
            StartCoroutine("waitFlipAndMoveFatCactus");
        }
    }
}
