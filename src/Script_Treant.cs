/*
 * Controls a rooted treant whose attack animation and facing follow a child Script_MonsterRange.
 * Each hit from triggerAttackedAnimation removes health from a pool of 5, plays the Hit particle
 * burst and tints the skeleton red for a moment. The hit that brings health to zero or below adds
 * to levelManager.monstersKilled, triggers Burned and raises the dying flag. Update then waits for
 * the burned state to near its end before fading and destroying the object.
 */
using UnityEngine;

public class Script_Treant : MonoBehaviour {
    Script_LevelManager levelManager;
    ParticleSystem hitParticle;

    Script_MonsterRange range;

    Animator animator;
    bool playDyingAnimation, playDamagedAnimation;
    GameObject player;

    int healthPoint;

    float t;
    float duration;


    AudioSource audio;
    AudioClip damaged, dead;

    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
        damaged = Resources.Load("Audio/Monster/Treant/Damage") as AudioClip;
        dead = Resources.Load("Audio/Monster/Treant/Dead") as AudioClip;

        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        hitParticle = transform.Find("Hit").GetComponent<ParticleSystem>();
        // Uses whichever Script_MonsterRange is found first on this object or its children. If
        // there is none, Update only ever sets Attack to false.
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
	void Update () {
		// Tints from red back to white over duration seconds. At 60 fps t rises about 0.17 per
		// frame, and the clamped Lerp leaves white on the frame that resets t.
		if (playDamagedAnimation)
        {
            Spine.Skeleton skeleton = GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton;

            skeleton.SetColor(Color.Lerp(Color.red, Color.white, t));

            if (t < 1f)
            {
                t += Time.deltaTime / duration;
            }
            else if (t >= 1f)
            {
                t = 0;
                playDamagedAnimation = false;
            }
        }

        // The fade begins at 90% of the burned state, when the animator is not blending. Alpha
        // falls 0.7 per second, so about 1.4 s pass from full alpha to Destroy.
        if (playDyingAnimation)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("burned"))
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
            if (range != null)
            {
                if (range.inRange)
                {
                    animator.SetBool("Attack", true);

                    // The treant faces right with scale -1 and left with scale 1. The exact
                    // comparisons mean the object only flips when its scale x is ±1.
                    if (player.transform.position.x > transform.position.x)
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
            }
            else
            {
                animator.SetBool("Attack", false);
            }
        }
    }

    /// <summary>
    /// Sets the Attack animator flag directly, the same flag Update drives from range.inRange.
    /// </summary>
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

        // Hits that arrive after the dying flag is set skip the particle burst.
        if (!playDyingAnimation)
        {
            // Restarting via Simulate rewinds the system and its children to time zero, so every
            // hit shows a fresh burst.
            hitParticle.Simulate(0f, true, true);
            hitParticle.Play(true);
        }

        // The BoxCollider2D is disabled on death so the body leaves physics contacts while it
        // fades.
        if (healthPoint <= 0)
        {
            audio.PlayOneShot(dead, 0.8f);
            levelManager.monstersKilled += 1;
            animator.SetTrigger("Burned");
            playDyingAnimation = true;
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            audio.PlayOneShot(damaged, 0.8f);
        }
    }
}
