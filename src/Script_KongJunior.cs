/*
 * Drives a melee monster that chases and strikes the player. All of its logic runs in FixedUpdate,
 * so Time.deltaTime there is the fixed step. While activated and within 8 units horizontally and 6
 * vertically of the player, it walks toward the player until close, then triggers an attack at
 * most every 2 s. The animator's attack state opens the damager collider for 0.2 s. Edge triggers
 * stop it walking past LeftEdge or RightEdge objects. Hits are ignored until it is activated; at 0
 * health it counts a kill, closes the damager and fades out after its burned animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Script_KongJunior : MonoBehaviour {
    Script_LevelManager levelManager;
    Animator animator;
    /// <summary>
    /// playAttackingAnimation stays set from the attack trigger until removeDamager closes the hit
    /// window, and the chase is skipped while it is set.
    /// </summary>
    bool playDyingAnimation, playDamagedAnimation, playAttackingAnimation;

    [SerializeField]
    BoxCollider2D damagerBoxCollider;

    GameObject player;

    float nextAttack, attackRate;

    int healthPoint;

    float t;
    float duration;

    float walkSpeed;
    /// <summary>
    /// Set and cleared by the edge triggers below; each one blocks walking in its own direction
    /// only.
    /// </summary>
    bool onLeftEdge, onRightEdge;

    /// <summary>
    /// False only in Scene_Stage1_Level4. Because the field is public, it can be switched on from
    /// outside this class.
    /// </summary>
    public bool activated;

    /// <summary>
    /// Limits the in-range sound to one play per approach. It is cleared whenever the player leaves
    /// the 8 by 6 zone.
    /// </summary>
    bool inRangeSoundPlayed;

    AudioSource audio;
    AudioClip damaged, dead, attack, inRange;

    // Use this for initialization
    void Start() {
        audio = GetComponent<AudioSource>();
        damaged = Resources.Load("Audio/Monster/KongJunior/Damage") as AudioClip;
        dead = Resources.Load("Audio/Monster/KongJunior/Dead") as AudioClip;
        attack = Resources.Load("Audio/Monster/KongJunior/Attack") as AudioClip;
        inRange = Resources.Load("Audio/Monster/KongJunior/InRange") as AudioClip;

        inRangeSoundPlayed = false;

        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        playDyingAnimation = false;
        playDamagedAnimation = false;
        playAttackingAnimation = false;
        onLeftEdge = false;
        onRightEdge = false;
        t = 0;
        duration = 0.1f;
        animator = GetComponentInChildren<Animator>();
        player = GameObject.Find("Player");
        healthPoint = 6;
        walkSpeed = 0.8f;
        nextAttack = 0;
        attackRate = 2f;


        if (SceneManager.GetActiveScene().name == "Scene_Stage1_Level4")
        {
            activated = false;
        }
        else
        {
            activated = true;
        }
    }

    // Update is called once per frame
    void FixedUpdate() {

        // The red-to-white flash advances once per physics step. With a 0.02 s fixed step, t rises
        // 0.2 per step and reaches 1 after five steps.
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

        if (playAttackingAnimation)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("attack"))
            {
                // Between 50% and 60% of the attack state, the damager collider is switched on
                // once. The enabled check stops later steps inside that window from starting a
                // second coroutine.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f)
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.6f && !animator.IsInTransition(0)
                        && !damagerBoxCollider.enabled)
                    {
                        damagerBoxCollider.enabled = true;

                        StartCoroutine("removeDamager");
                    }
                }
            }
        }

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
            // Both distance limits and activated must hold. Failing any of them idles the walk
            // animation and re-arms the in-range sound.
            if (Mathf.Abs(transform.position.x - player.transform.position.x) < 8)
            {
                if (Mathf.Abs(transform.position.y - player.transform.position.y) < 6 && activated)
                {
                    if (!inRangeSoundPlayed)
                    {
                        audio.PlayOneShot(inRange, 0.6f);
                        inRangeSoundPlayed = true;
                    }

                    // The chase threshold is both half widths plus a 0.5 gap. With extents of 0.3
                    // and 0.5, it walks while more than 1.3 units away and stops to attack at 1.3
                    // or less.
                    if (Mathf.Abs(transform.position.x - player.transform.position.x) >
                        player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x +
                        transform.GetComponent<BoxCollider2D>().bounds.extents.x + 0.5f
                        && !playAttackingAnimation)
                    {
                        // With the player to the left, it faces left (scale 1) and steps toward
                        // the point where the two boxes would touch on the player's right. Each
                        // step moves at most walkSpeed * deltaTime, about 0.016 units at a 0.02 s
                        // step. A set onLeftEdge blocks this and leaves it idle.
                        if (transform.position.x > player.transform.position.x && !onLeftEdge)
                        {
                            animator.SetBool("Walking", true);

                            if (transform.localScale.x == -1)
                            {
                                transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                            }

                            transform.position =
                                Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x +
                                player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x +
                                transform.GetComponent<BoxCollider2D>().bounds.extents.x, transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);

                        }
                        else if (transform.position.x < player.transform.position.x && !onRightEdge)
                        {
                            animator.SetBool("Walking", true);

                            if (transform.localScale.x == 1)
                            {
                                transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
                            }

                            // Mirror case: it aims at the touching point on the player's left.
                            transform.position =
                                Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x -
                                player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x -
                                transform.GetComponent<BoxCollider2D>().bounds.extents.x, transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);
                        }
                        else
                        {
                            animator.SetBool("Walking", false);
                        }
                    }
                    else
                    {
                        animator.SetBool("Walking", false);

                        // Attacks repeat at most every attackRate seconds; nextAttack of 0 allows
                        // the first at once.
                        if (Time.time > nextAttack)
                        {
                            audio.PlayOneShot(attack, 0.6f);
                            animator.SetTrigger("Attack");
                            playAttackingAnimation = true;
                            nextAttack = Time.time + attackRate;
                        }
                    }
                }
                else
                {
                    // Leaving the vertical limit re-arms the sound so it plays again on the next
                    // approach.
                    inRangeSoundPlayed = false;

                    animator.SetBool("Walking", false);
                }
            }
            else
            {
                inRangeSoundPlayed = false;

                animator.SetBool("Walking", false);
            }
        }
    }

    /// <summary>
    /// Closes the hit window 0.2 s after it opened and lets chasing resume.
    /// </summary>
    IEnumerator removeDamager()
    {
        yield return new WaitForSeconds(0.2f);

        damagerBoxCollider.enabled = false;
        playAttackingAnimation = false;
    }

    void triggerAttackedAnimation(int damage)
    {
        // Hits do nothing while the monster is not activated, so it cannot be killed before it
        // wakes.
        if (activated)
        {
            healthPoint -= damage;

            playDamagedAnimation = true;

            // Example: from 6 health, hits of 2 kill on the third hit.
            if(healthPoint <= 0)
            {
                levelManager.monstersKilled += 1;
                audio.PlayOneShot(dead, 0.6f);

                // Closes an open hit window so the damager is not left enabled during the death
                // animation.
                if (damagerBoxCollider.enabled)
                {
                    damagerBoxCollider.enabled = false;
                }

                animator.SetTrigger("Burned");
                playDyingAnimation = true;
                GetComponent<BoxCollider2D>().enabled = false;
            }
            else
            {
                audio.PlayOneShot(damaged, 0.6f);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        // Names are matched by substring, so any collider whose name contains LeftEdge or
        // RightEdge counts.
        if (hit.name.Contains("LeftEdge"))
        {
            onLeftEdge = true;
        }
        else if (hit.name.Contains("RightEdge"))
        {
            onRightEdge = true;
        }
    }

    void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.name.Contains("LeftEdge"))
        {
            onLeftEdge = false;
        }
        else if (hit.name.Contains("RightEdge"))
        {
            onRightEdge = false;
        }
    }
}
