/*
 * Two components make a stationary monster that shoots at the player. Script_MonsterRange sits on
 * a trigger collider and raises inRange while the player's EdgeCollider2D overlaps it, and
 * Script_ScarecrowShooter polls that flag every frame. While the player is in range and the
 * shooter is alive, it turns toward the player and fires a leaf bullet at most once every three
 * seconds, spawning it half a second after the attack trigger. triggerAttackedAnimation lowers
 * health and starts a short red flash. At zero or below it counts a kill, plays the burned
 * animation and sets a dying flag, after which Update fades the skeleton out and destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Script_MonsterRange : MonoBehaviour
{
    /// <summary>
    /// Written only by the two trigger callbacks below, and read each frame by the monster scripts
    /// that hold a reference to this component.
    /// </summary>
    public bool inRange;

    // Use this for initialization
    void Start()
    {
        inRange = false;
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        // Only the player's EdgeCollider2D counts, so other colliders on the player object neither
        // set nor clear the flag.
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            inRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            inRange = false;
        }
    }
}

public class Script_ScarecrowShooter : MonoBehaviour {
    Script_LevelManager levelManager;
    Script_MonsterRange range;
    Animator animator;
    bool playDyingAnimation, playDamagedAnimation;
    GameObject player;

    /// <summary>
    /// nextShot is the Time.time after which the next shot may fire. Its start value of 0 lets the
    /// first shot go as soon as the player is in range, and firingRate then spaces shots 3 s apart.
    /// </summary>
    float nextShot, firingRate;

    /// <summary>
    /// t is the hit flash's progress from 0 (red) to 1 (white), and duration is the number of
    /// seconds that takes.
    /// </summary>
    float t;
    float duration;

    int healthPoint;

    AudioSource audio;
    AudioClip damaged, attack, dead;

    // Use this for initialization
    void Start() {
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        // The range trigger must be on a child named ScarecrowShooterMonster. If that child has no
        // Script_MonsterRange, Update skips all attack logic.
        range = transform.Find("ScarecrowShooterMonster").GetComponent<Script_MonsterRange>();

        audio = GetComponent<AudioSource>();
        damaged = Resources.Load("Audio/Monster/ScarecrowShooter/Damage") as AudioClip;
        attack = Resources.Load("Audio/Monster/ScarecrowShooter/Attack") as AudioClip;
        dead = Resources.Load("Audio/Monster/ScarecrowShooter/Dead") as AudioClip;

        nextShot = 0;
        firingRate = 3f;

        playDyingAnimation = false;
        playDamagedAnimation = false;
        t = 0;
        duration = 0.1f;
        animator = GetComponentInChildren<Animator>();
        player = GameObject.Find("Player");
        healthPoint = 5;
    }

    // Update is called once per frame
    void Update() {

        // t grows by deltaTime / 0.1 each frame, so at 60 fps it rises about 0.17 per frame and
        // reaches 1 in about six frames. Color.Lerp clamps t, so the frame that finds t at or past
        // 1 paints pure white before t resets for the next hit.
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

        // The fade starts only once the animator is in the burned state, at least 90% through it
        // and not blending. Alpha then drops 0.7 per second, so from full alpha the object is
        // destroyed after about 1.4 s.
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
            // This is the living branch, so a dying shooter neither fires nor turns.
            if (range != null)
            {
                if (range.inRange)
                {
                    if (Time.time > nextShot)
                    {
                        audio.PlayOneShot(attack, 0.5f);
                        animator.SetTrigger("Attack");
                        StartCoroutine("shootLeafBullet");
                        nextShot = Time.time + firingRate;
                    }

                    // localScale.x of -1 faces right, toward a player on the right, and 1 faces
                    // left. Because the comparisons are exact, the object only flips when its
                    // scale x is exactly 1 or -1.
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
        }
    }

    /// <summary>
    /// Waits half a second after the attack trigger, then spawns the bullet prefab at this object's
    /// position.
    /// </summary>
    IEnumerator shootLeafBullet()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject tempLeafBullet = Instantiate(Resources.Load("Prefabs/Monsters/BrightForest/LeafBullet")) as GameObject;

        tempLeafBullet.transform.position = transform.position;

        tempLeafBullet.transform.localScale = new Vector3(-1, 1, 1);

        // Facing is read after the delay, so a turn during the wait changes the direction. A z
        // rotation of 180 points the bullet's right vector to -x, so a bullet pushed along its own
        // right (as Script_LeafBullet does) travels left when the shooter has scale 1 and right
        // otherwise.
        if (transform.localScale.x == 1)
        {
            tempLeafBullet.transform.eulerAngles = new Vector3(tempLeafBullet.transform.eulerAngles.x,
                tempLeafBullet.transform.eulerAngles.y, 180);
        }
        else
        {
            tempLeafBullet.transform.eulerAngles = new Vector3(tempLeafBullet.transform.eulerAngles.x,
                tempLeafBullet.transform.eulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Example: from 5 health, hits of 2 leave 3, then 1, then -1, so the third hit kills.
    /// Disabling the BoxCollider2D removes the body from further physics contacts while it fades.
    /// </summary>
    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;

        playDamagedAnimation = true;

        if (healthPoint <= 0)
        {
            levelManager.monstersKilled += 1;
            animator.SetTrigger("Burned");
            audio.PlayOneShot(dead, 0.5f);
            playDyingAnimation = true;
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            audio.PlayOneShot(damaged, 0.5f);
        }
    }
}
