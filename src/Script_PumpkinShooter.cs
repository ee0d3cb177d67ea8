/*
 * Runs a turret monster that turns to face the player and fires a fire bullet every three seconds
 * while a child range component reports the player inside. Update handles the red damage flash,
 * the burned-then-fade death sequence and the shooting timer. shootFireBullet spawns the
 * projectile half a second after the attack trigger is set. triggerAttackedAnimation lowers health
 * and sets the flags that Update reacts to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Script_PumpkinShooter : MonoBehaviour
{
    private Script_LevelManager levelManager;

    private Script_MonsterRange range;
    
    private Animator animator;

    private bool playDyingAnimation;
    private bool playDamagedAnimation;

    private GameObject player;
    
    /// <summary>
    /// Time.time at which the next shot is allowed. Because it starts at 0, the first shot fires on
    /// the first frame the player is in range.
    /// </summary>
    private float nextShot;
    private float firingRate;
    private float t;
    private float duration;
    
    private int healthPoint;

    private AudioSource audio;

    private AudioClip damaged;
    private AudioClip attack;
    private AudioClip dead;

    // Use this for initialization
    void Start()
    {
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();

        // The range component is taken from the direct child named "PumpkinShooterMonster", not
        // searched for anywhere in the hierarchy.
        range = transform.Find("PumpkinShooterMonster").GetComponent<Script_MonsterRange>();

        audio = GetComponent<AudioSource>();

        damaged = Resources.Load<AudioClip>("Audio/Monster/PumpkinShooter/Damage");
        attack = Resources.Load<AudioClip>("Audio/Monster/PumpkinShooter/Attack");
        dead = Resources.Load<AudioClip>("Audio/Monster/PumpkinShooter/Dead");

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
    void Update()
    {
        if (playDamagedAnimation)
        {
            // Same flash as the other monsters: red eases back to white over about 0.1 s while t
            // climbs from 0 to 1.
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
                // The fade begins only once the burned clip is 90% played and not in a transition.
                // It then runs at 0.7 alpha per second until the object is destroyed.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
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
        else if (range != null && range.inRange)
        {
            // Example: a shot at Time.time 10 sets nextShot to 13, so the next shot fires on the
            // first frame after 13 s if the player is still in range.
            if (Time.time > nextShot)
            {
                audio.PlayOneShot(attack, 0.5f);

                animator.SetTrigger("Attack");

                StartCoroutine("shootFireBullet");

                nextShot = Time.time + firingRate;
            }

            // Facing uses the same convention as the other monsters, -1 for right and 1 for left.
            // Only exact ±1 scales are flipped.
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
    }

    IEnumerator shootFireBullet()
    {
        // wait for the attack animation before firing
        yield return new WaitForSeconds(0.5f);

        GameObject tempFireBullet = Instantiate(Resources.Load("Prefabs/Monsters/DarkForest/FireBullet")) as GameObject;

        tempFireBullet.transform.position = this.transform.position;

        tempFireBullet.transform.localScale = new Vector3(-1, 1, 1);
        // Direction is read when the bullet spawns, 0.5 s after the shot began, so a turn during
        // that wait changes it. A shooter scale of 1 (facing left) rotates the bullet 180 degrees;
        // otherwise the bullet keeps 0.
        if (transform.localScale.x == 1)
        {
            tempFireBullet.transform.eulerAngles = new Vector3(tempFireBullet.transform.eulerAngles.x, tempFireBullet.transform.eulerAngles.y, 180);
        }
        else
        {
            tempFireBullet.transform.eulerAngles = new Vector3(tempFireBullet.transform.eulerAngles.x, tempFireBullet.transform.eulerAngles.y, 0);
        }
    }

    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;
        playDamagedAnimation = true;

        if (healthPoint <= 0)
        {
            audio.PlayOneShot(dead, 0.5f);

            levelManager.monstersKilled++;

            animator.SetTrigger("Burned");

            playDyingAnimation = true;

            // With its collider off, the dying shooter stops taking part in 2D physics contacts
            // while the burned clip and fade play.
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            audio.PlayOneShot(damaged, 0.5f);
        }
    }
}
