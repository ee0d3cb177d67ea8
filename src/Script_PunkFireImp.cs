/*
 * Runs a melee monster that walks toward the player while the player is within 8 units
 * horizontally and 6 vertically. It stops just short of contact and swings every two seconds.
 * Update coordinates the damage flash, the attack swing, the death sequence and the chase, in that
 * order. Partway through each swing a separate damage collider is switched on for 0.1 s. The edge
 * trigger handlers keep onLeftEdge and onRightEdge current so walking halts at those colliders.
 * triggerAttackedAnimation lowers health, and at zero it shuts the damage collider and child
 * particles before the burned animation and fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Script_PunkFireImp : MonoBehaviour
{
    private Script_LevelManager levelManager;
    private Animator animator;

    private bool playDyingAnimation;
    private bool playDamagedAnimation;
    /// <summary>
    /// Stays true from the attack trigger until the swing reaches 90%. While it is set the imp does
    /// not walk.
    /// </summary>
    private bool playAttackingAnimation;
    /// <summary>
    /// Cleared each time an attack starts, so every swing opens the damage window once.
    /// </summary>
    private bool damagerUsed;

    [SerializeField]
    private BoxCollider2D damagerBoxCollider;

    private GameObject player;

    private float nextAttack;
    private int healthPoint;
    private float t;
    private float duration;

    private float walkSpeed;

    /// <summary>
    /// True while inside a trigger whose name contains LeftEdge (or RightEdge for the other flag).
    /// It blocks walking further in that direction.
    /// </summary>
    private bool onLeftEdge;
    private bool onRightEdge;

    private bool inRangeSoundPlayed;

    private float attackRate;

    private AudioSource audio;

    private AudioClip damaged;
    private AudioClip dead;
    private AudioClip attack;
    private AudioClip inRange;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();

        damaged = Resources.Load<AudioClip>("Audio/Monster/PunkFireImp/Damage");
        dead = Resources.Load<AudioClip>("Audio/Monster/PunkFireImp/Dead");
        attack = Resources.Load<AudioClip>("Audio/Monster/PunkFireImp/Attack");
        inRange = Resources.Load<AudioClip>("Audio/Monster/PunkFireImp/InRange");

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

        // Six health points; hits subtract their damage and the death path runs at or below zero.
        healthPoint = 6;

        walkSpeed = 1f;

        nextAttack = 0;
        attackRate = 2f;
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

        if (playAttackingAnimation)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("attack"))
            {
                // The damage collider is switched on once, at 40% of the attack animation; damagerUsed
                // stops it from re-arming on later frames of the same swing.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.4f && !animator.IsInTransition(0) && !damagerBoxCollider.enabled && !damagerUsed)
                {
                    StartCoroutine("removeDamager");
                    damagerBoxCollider.enabled = true;
                    damagerUsed = true;
                }

                // At 90% the swing counts as finished, and the walk condition can pass again.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
                {
                    playAttackingAnimation = false;
                }
            }
        }

        if (playDyingAnimation)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("burned"))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
                {
                    // The same fade as the other monsters: 0.7 alpha per second after the burned
                    // clip is 90% played, then the object is destroyed.
                    Skeleton skeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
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
            if (Mathf.Abs(transform.position.x - player.transform.position.x) < 8f && Mathf.Abs(transform.position.y - player.transform.position.y) < 6f)
            {
                // The in-range clip plays once per entry into the 8-by-6 box.
                if (!inRangeSoundPlayed)
                {
                    audio.PlayOneShot(inRange, 0.6f);
                    inRangeSoundPlayed = true;
                }
                // The imp walks only while the horizontal gap is larger than both collider
                // half-widths plus 0.5. For example, with half-widths 0.5 and 0.6, walking stops
                // once the centres are within 1.6 units.
                if (Mathf.Abs(transform.position.x - player.transform.position.x) > player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x + this.transform.GetComponent<BoxCollider2D>().bounds.extents.x + 0.5f && !playAttackingAnimation)
                {
                    if (transform.position.x > player.transform.position.x && !onLeftEdge)
                    {
                        if (transform.localScale.x == -1)
                        {
                            transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                        }

                        animator.SetBool("Walking", true);

                        // The target is the point where the two colliders would just touch on the
                        // player's right side. MoveTowards steps at most walkSpeed × deltaTime
                        // toward it, which is 1 unit per second.
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x + player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x + this.transform.GetComponent<BoxCollider2D>().bounds.extents.x, transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);
                    }
                    else if (transform.position.x < player.transform.position.x && !onRightEdge)
                    {
                        if (transform.localScale.x == 1)
                        {
                            transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
                        }

                        animator.SetBool("Walking", true);

                        transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x - player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x - this.transform.GetComponent<BoxCollider2D>().bounds.extents.x, transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);
                    }
                    else
                    {
                        // Reached when the edge flag on the player's side blocks the step, so the
                        // imp stands still.
                        animator.SetBool("Walking", false);
                    }
                }
                else
                {
                    animator.SetBool("Walking", false);

                    // nextAttack starts at 0, so the first swing comes as soon as the imp is close
                    // enough. Later swings wait attackRate, which is 2 s.
                    if (Time.time > nextAttack)
                    {
                        audio.PlayOneShot(attack, 0.6f);
                        animator.SetTrigger("Attack");
                        playAttackingAnimation = true;
                        damagerUsed = false;
                        nextAttack = Time.time + attackRate;
                    }
                }
            }
            else
            {
                // Leaving the box re-arms the in-range clip for the next approach.
                inRangeSoundPlayed = false;
                animator.SetBool("Walking", false);
            }
        }
    }

    IEnumerator removeDamager()
    {
        yield return new WaitForSeconds(0.1f);
        // Closes the damage window 0.1 s after Update opened it.
        damagerBoxCollider.enabled = false;
    }

    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;
        playDamagedAnimation = true;

        if (healthPoint <= 0)
        {
            levelManager.monstersKilled++;

            audio.PlayOneShot(dead, 0.6f);

            // At death the damage collider is switched off and every playing child particle system
            // is stopped along with its children, before the burned trigger.
            if (damagerBoxCollider.enabled)
            {
                damagerBoxCollider.enabled = false;
            }

            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
            {
                if (particle.isPlaying)
                {
                    particle.Stop(true);
                }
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

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.name.Contains("LeftEdge"))
        {
            onLeftEdge = true;
        }
        else if (hit.gameObject.name.Contains("RightEdge"))
        {
            onRightEdge = true;
        }
    }

    void OnTriggerExit2D(Collider2D hit)
    {
        // Leaving an edge trigger clears only the matching flag, so walking in that direction is
        // allowed again.
        if (hit.gameObject.name.Contains("LeftEdge"))
        {
            onLeftEdge = false;
        }
        else if (hit.gameObject.name.Contains("RightEdge"))
        {
            onRightEdge = false;
        }
    }
}
