/*
 * Runs a charging monster as a small state machine. When the player is within 8 units horizontally
 * and 6 vertically, it winds up and runs until it enters a collider whose name contains "Edge",
 * attacks there, and then idles. Update only switches on nextState after waitTime has run down.
 * Each handler parks waitTime at 6000 so it runs once, and a coroutine, the edge trigger or the
 * detection code sets waitTime back to 0 to start the next state. FixedUpdate turns moveVelocity
 * into rigidbody motion. Death freezes the state machine and fades the skeleton partway through
 * the burned animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Script_MountainKid : MonoBehaviour
{
    private Script_LevelManager levelManager;

    private SkeletonAnimation skeleton;

    /// <summary>
    /// Seconds left before Update enters nextState. At 6000 the switch stays quiet until something
    /// resets the value to 0.
    /// </summary>
    private float waitTime;
    private bool hitEdge;

    private GameObject player;
    public float moveSpeed;
    private float moveVelocity;
    private bool attacking;
    /// <summary>
    /// Full name of the last edge collider reached during a charge. It is empty until the first
    /// one, and afterwards it limits new charges to the side away from that edge.
    /// </summary>
    private string currentEdge;

    private Rigidbody2D monsterRigidBody;

    private int healthPoint;

    private bool playDamagedAnimation;
    private bool playDyingAnimation;
    private float t;
    private float duration;

    private AudioSource audio;

    private AudioClip damaged;

    /// <summary>
    /// Loaded from the Charge path. It is played both when a charge is decided and on death.
    /// </summary>
    private AudioClip dead;

    private enum MountainKidState
    {
        Idle,
        ChargeUp,
        Charge,
        Attack,
        Damaged
    }

    private bool playChargedSound;

    private MountainKidState currentState;
    private MountainKidState nextState;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();
        damaged = Resources.Load<AudioClip>("Audio/Monster/MountainKid/Damage");
        dead = Resources.Load<AudioClip>("Audio/Monster/MountainKid/Charge");
        playChargedSound = false;
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        waitTime = 0;
        hitEdge = false;
        player = GameObject.Find("Player");
        skeleton = GetComponentInChildren<SkeletonAnimation>();
        moveSpeed = 5f;
        moveVelocity = 0;
        attacking = false;
        currentEdge = string.Empty;
        healthPoint = 8;
        playDamagedAnimation = false;
        playDyingAnimation = false;
        t = 0;
        duration = 0.1f;
        nextState = MountainKidState.Idle;
        monsterRigidBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // Only the horizontal speed is overwritten each physics step; the vertical component is
        // kept so gravity still acts.
        monsterRigidBody.velocity = new Vector2(moveVelocity, monsterRigidBody.velocity.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
        }
        else
        {
            // The cycle runs Idle → ChargeUp → Charge → Attack → Idle. When waitTime is 0, the
            // handler for nextState is entered on this frame.
            currentState = nextState;
            switch (currentState)
            {
                case MountainKidState.Idle:
                    idleHandler();
                    break;
                case MountainKidState.ChargeUp:
                    // A coroutine runs up to its first yield at once, so chargeUpHandler sets
                    // waitTime to 6000 before this frame ends and no second copy is started.
                    StartCoroutine("chargeUpHandler");
                    break;
                case MountainKidState.Charge:
                    chargeHandler();
                    break;
                case MountainKidState.Attack:
                    StartCoroutine("attackHandler");
                    break;
            }
        }

        if (playDyingAnimation)
        {
            if (skeleton.skeleton.a > 0)
            {
                skeleton.skeleton.a -= 0.7f * Time.deltaTime;
            }

            if (skeleton.skeleton.a <= 0)
            {
                Destroy(gameObject);
                playDyingAnimation = false;
            }
        }
        else if (Mathf.Abs(transform.position.x - player.transform.position.x) < 8f)
        {
            if (Mathf.Abs(transform.position.y - player.transform.position.y) < 6f)
            {
                if (!attacking)
                {
                    // For example, after stopping at a collider named with "LeftEdge", the kid
                    // charges again only when the player is to its right. RightEdge works the
                    // mirrored way, and any side is allowed while no edge has been hit.
                    if (((currentEdge.Contains("LeftEdge") && player.transform.position.x > transform.position.x)
                    || (currentEdge.Contains("RightEdge") && player.transform.position.x < transform.position.x)
                    || (currentEdge == string.Empty)))
                    {
                        // playChargedSound lets the clip play once while the charge condition
                        // keeps holding. It is cleared when the player moves to the blocked side.
                        if (!playChargedSound)
                        {
                            audio.PlayOneShot(dead, 0.5f);
                            playChargedSound = true;
                        }

                        // Health is checked here because the fade starts only later. Until then a
                        // kid at zero health still passes the range tests and must not charge
                        // again.
                        if (healthPoint > 0)
                        {
                            nextState = MountainKidState.ChargeUp;
                            waitTime = 0;
                            facePlayer();
                            attacking = true;
                        }
                    }
                    else
                    {
                        if (playChargedSound)
                        {
                            playChargedSound = false;
                        }
                    }
                }
            }
        }

        if (playDamagedAnimation)
        {
            skeleton.skeleton.SetColor(Color.Lerp(Color.red, Color.white, t));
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
    }

    void idleHandler()
    {
        skeleton.state.SetAnimation(0, "Idle", true);
        // The kid stays idle until the detection code in Update sets ChargeUp and resets waitTime.
        waitTime = 6000;
    }

    IEnumerator chargeUpHandler()
    {
        waitTime = 6000;
        skeleton.state.SetAnimation(0, "ready to attack", true);
        yield return new WaitForSeconds(2);
        nextState = MountainKidState.Charge;
        waitTime = 0;
    }

    void chargeHandler()
    {
        waitTime = 6000;
        skeleton.state.SetAnimation(0, "run", true);
        // Charges the way it faced when the charge was decided, so never off the edge it stands at.
        if (transform.localScale.x < 0)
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

    IEnumerator attackHandler()
    {
        waitTime = 6000;
        skeleton.state.SetAnimation(0, "attack", false);
        // Waits exactly the length of the attack clip from the skeleton data. It then turns toward
        // the player and clears attacking so detection can start a new charge.
        yield return new WaitForSeconds(skeleton.skeleton.data.FindAnimation("attack").duration);
        facePlayer();
        nextState = MountainKidState.Idle;
        attacking = false;
        waitTime = 0;
    }

    void facePlayer()
    {
        // -1 faces right (player to the right) and 1 faces left. chargeHandler reads this sign to
        // pick its run direction.
        if (transform.position.x < player.transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }


    void triggerAttackedAnimation(int damage)
    {
        healthPoint -= damage;
        playDamagedAnimation = true;

        if (healthPoint <= 0)
        {
            // Stopping coroutines keeps a pending wind-up or attack from rewriting nextState or
            // waitTime later. The dying coroutine is started after this call, so it is not
            // cancelled.
            StopAllCoroutines();

            audio.PlayOneShot(dead, 0.5f);

            moveVelocity = 0;
            waitTime = 6000;
            if (GetComponentInChildren<ParticleSystem>().isPlaying)
            {
                GetComponentInChildren<ParticleSystem>().Stop(true);
            }

            levelManager.monstersKilled++;
            skeleton.state.SetAnimation(0, "burned", false);

            GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("playMonsterDyingAnimation");
        }
        else
        {
            audio.PlayOneShot(damaged, 0.5f);
        }
    }

    IEnumerator playMonsterDyingAnimation()
    {
        // The fade starts at three quarters of the burned clip; for a 1.6 s clip that is 1.2 s in.
        // Update then removes 0.7 alpha per second.
        yield return new WaitForSeconds(skeleton.skeleton.data.FindAnimation("burned").duration * 3 / 4);
        playDyingAnimation = true;
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        // Edge colliders only matter during a charge. There they stop the run and hand over to
        // Attack on the next frame.
        if (hit.name.Contains("Edge"))
        {
            if (attacking)
            {
                currentEdge = hit.name;

                moveVelocity = 0;
                nextState = MountainKidState.Attack;
                waitTime = 0;
            }
        }
    }
}
