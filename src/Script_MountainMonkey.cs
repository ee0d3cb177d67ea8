/*
 * Update drives everything from flags, in this order each frame: the red-to-white damage flash,
 * the attack window, then either the burned death fade or the range-based chase and attack.
 * triggerAttackedAnimation applies damage and sets the flags that Update acts on. Trigger
 * colliders whose names contain Left or Right mark edges that the monkey will not walk past.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;

/// <summary>
/// Melee monster that walks toward the player while inside an 8 by 6 unit box. It attacks at most
/// once every attackRate seconds, flashes red when hit, and fades out after the burned animation.
/// </summary>
public class Script_MountainMonkey : MonoBehaviour
{

    private Script_LevelManager levelManager;
    private Animator animator;

    private bool playDyingAnimation;
    private bool playDamagedAnimation;
    private bool playAttackingAnimation;
    /// <summary>
    /// Set once the damager has been enabled in the current attack. It keeps the hit window to one
    /// per attack even after removeDamager has turned the collider off again.
    /// </summary>
    private bool damagerUsed;
    /// <summary>
    /// This hitbox is separate from the monkey's own BoxCollider2D. The chase measures size from
    /// the body box, and the body box is what gets disabled on death.
    /// </summary>
    [SerializeField]
    private BoxCollider2D damagerBoxCollider;
    private GameObject player;

    /// <summary>
    /// nextAttack is the Time.time after which a new attack may start, and attackRate is the gap
    /// between attacks in seconds.
    /// </summary>
    private float nextAttack;
    private float attackRate;

    private int healthPoint;

    /// <summary>
    /// t is the lerp factor for the damage flash. With duration 0.1, t rises from 0 to 1 in about
    /// 0.1 s.
    /// </summary>
    private float t;
    private float duration;

    private float walkSpeed;
    /// <summary>
    /// These flags are true while inside an edge marker trigger, and they block walking further in
    /// that direction.
    /// </summary>
    private bool onLeftEdge;
    private bool onRightEdge;

    private AudioSource audio;
    private AudioClip damaged;
    private AudioClip dead;
    private AudioClip attack;
    private AudioClip inRange;
    /// <summary>
    /// Makes the in-range sound play once per entry into the range box. It is reset when the player
    /// leaves the box.
    /// </summary>
    private bool inRangeSoundPlayed;

    // Use this for initialization
    private void Start()
    {
        audio = GetComponent<AudioSource>();
        damaged = Resources.Load<AudioClip>("Audio/Monster/MountainMonkey/Damage");
        dead = Resources.Load<AudioClip>("Audio/Monster/MountainMonkey/Dead");
        attack = Resources.Load<AudioClip>("Audio/Monster/MountainMonkey/Attack");
        inRange = Resources.Load<AudioClip>("Audio/Monster/MountainMonkey/InRange");
        inRangeSoundPlayed = false;
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        playDyingAnimation = false;
        playDamagedAnimation = false;
        playAttackingAnimation = false;

        onLeftEdge = false;
        onRightEdge = false;

        t = 0.0f;
        duration = 0.1f;
        animator = GetComponentInChildren<Animator>();

        player = GameObject.Find("Player");
        // For example, at 2 damage per hit health goes 6, 4, 2, 0, so the third hit kills.
        healthPoint = 6;

        walkSpeed = 1.8f;
        nextAttack = 0f;
        attackRate = 2f;
    }

    // Update is called once per frame
    private void Update()
    {
        if (playDamagedAnimation)
        {
            // Tints the Spine skeleton from red back to white as t rises. t is reset to 0 at the
            // end so the next hit starts fully red.
            var skeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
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
                // Halfway through the attack clip, the damager is enabled and removeDamager is
                // started to turn it off 0.1 s later. The enabled and damagerUsed checks stop it
                // from reopening on later frames of the same clip.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5 &&
                    !animator.IsInTransition(0) && !damagerBoxCollider.enabled && !damagerUsed)
                {
                    StartCoroutine("removeDamager");
                    damagerBoxCollider.enabled = true;
                    damagerUsed = true;
                }
                // Once 90% of the clip has played, the attack ends and walking is allowed again.
                // Until the animator actually reaches the attack state, the flag stays set.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f &&
                    !animator.IsInTransition(0))
                {
                    playAttackingAnimation = false;
                }
                
            }
        }

        //check if monster is dying
        if (playDyingAnimation)
        {
            // The fade starts only after 90% of the burned clip has played. Alpha drops 0.7 per
            // second, so from 1 it reaches 0 in about 1.4 s, and then the object is destroyed.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("burned"))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f &&
                    !animator.IsInTransition(0))
                {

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

        //check if the player is in range
        else if (Mathf.Abs(transform.position.x - player.transform.position.x) < 8.0f &&
            Mathf.Abs(transform.position.y - player.transform.position.y) < 6.0f)
        {
            // This range branch is the else of the dying check, so a dying monkey never chases or
            // attacks. The range box is a horizontal gap under 8 and a vertical gap under 6.
            if (!inRangeSoundPlayed)
            {
                audio.PlayOneShot(inRange, 0.6f);
                inRangeSoundPlayed = true;
            }

            // Walking continues only while the horizontal gap exceeds both box half-widths plus
            // 0.5. For example, half-widths of 0.4 and 0.5 give a threshold of 1.4, so at a gap of
            // 1.2 the monkey stops and tries to attack. It also stays put while an attack is
            // playing.
            if ((Mathf.Abs(transform.position.x - player.transform.position.x) > 
                player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x + 
                GetComponent<BoxCollider2D>().bounds.extents.x + 0.5f) && !playAttackingAnimation)
            {
                // A localScale.x of 1 faces toward smaller x and -1 faces toward larger x. An edge
                // flag on the side of travel sends control to the else below, which only stops the
                // walk animation.
                if ((transform.position.x > player.transform.position.x) && !onLeftEdge)
                {
                    //flip character
                    if (transform.localScale.x == -1.0f)
                    {
                        transform.localScale = new Vector3(1.0f, transform.localScale.y, transform.localScale.z);
                    }
                    animator.SetBool("Walking", true);
                    // The target is where the two boxes would touch. Walking stops 0.5 before that
                    // at the threshold above, so in practice the target only sets the direction,
                    // and the speed is 1.8 units per second.
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x + player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x + GetComponent<BoxCollider2D>().bounds.extents.x,
                        transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);
                }

                else if ((transform.position.x < player.transform.position.x ) && !onRightEdge)
                {
                    //flip character
                    if (transform.localScale.x == 1.0f)
                    {
                        transform.localScale = new Vector3(-1.0f, transform.localScale.y, transform.localScale.z);
                    }
                    animator.SetBool("Walking", true);
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x - player.gameObject.GetComponent<BoxCollider2D>().bounds.extents.x - GetComponent<BoxCollider2D>().bounds.extents.x,
                        transform.position.y, transform.position.z), walkSpeed * Time.deltaTime);
                }

                else
                {
                    animator.SetBool("Walking", false);
                }

            }
            else
            {
                animator.SetBool("Walking", false);
                //if player in range
                if (Time.time > nextAttack)
                {
                    
                    audio.PlayOneShot(attack, 0.6f);
                    animator.SetTrigger("Attack");
                    playAttackingAnimation = true;
                    damagerUsed = false;
                    // nextAttack starts at 0, so the first attack can fire as soon as the player is
                    // close.
                    nextAttack = Time.time + attackRate;
                    
                }
            }

        }
        else
        {
            // Leaving the box re-arms the in-range sound for the next approach.
            inRangeSoundPlayed = false;
            animator.SetBool("Walking", false);
        }
    }

    private IEnumerator removeDamager()
    {
        // The damager stays active for 0.1 s after Update enables it. The coroutine starts first
        // in that same frame, so the timing still holds.
        yield return new WaitForSeconds(0.1f);
        damagerBoxCollider.enabled = false;
    }

    /// <summary>
    /// Subtracts the damage and starts the red flash. At 0 or below, it counts the kill, plays the
    /// death sound, shuts the damager, triggers Burned, starts the dying phase and disables the
    /// body box collider. Above 0, it only plays the damaged sound.
    /// </summary>
    private void triggerAttackedAnimation(int damage)
    {

        healthPoint -= damage;
        playDamagedAnimation = true;

        if (healthPoint <= 0)
        {

            levelManager.monstersKilled++;
            audio.PlayOneShot(dead, 0.6f);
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
    
    /// <summary>
    /// Any trigger whose object name contains Left or Right counts as an edge. Left is checked
    /// first, so a name containing both only sets onLeftEdge, and the exit handler below clears the
    /// flags the same way.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.gameObject.name.Contains("Left"))
        {
            onLeftEdge = true;
        }

        else if (hit.gameObject.name.Contains("Right"))
        {
            onRightEdge = true;
        }
        
    }

    private void OnTriggerExit2D(Collider2D hit)
    {

        if (hit.gameObject.name.Contains("Left"))
        {
            onLeftEdge = false;
        }

        else if (hit.gameObject.name.Contains("Right"))
        {
            onRightEdge = false;
        }
        
    }
}
