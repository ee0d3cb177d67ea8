/*
 * A state machine in Update picks Idle, WalkToPlayer or WalkBackToStartingPoint. Each handler sets
 * an animation and a horizontal velocity, then parks the machine with a waitTime of 6000 seconds
 * so it does not run again until something sets waitTime back to 0. The proximity checks in Update
 * and the edge triggers are what choose nextState and zero waitTime. FixedUpdate applies
 * moveVelocity to the rigidbody each physics step. Damage turns the monster from stone to melted
 * at 5 HP or less and kills it at 0, fading it out after three quarters of the died animation.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;

public class Script_MudMonster : MonoBehaviour {

    private enum MudMonsterState {Idle, WalkToPlayer, WalkBackToStartingPoint, Melt};

    private Script_LevelManager levelManager;

    /// <summary>
    /// The monster walks back to this object when the player leaves range. A trigger named
    /// MonsterStartingPoint is what ends that walk.
    /// </summary>
    public GameObject startingPoint;
    private SkeletonAnimation skeleton;
    /// <summary>
    /// waitTime is the number of seconds before the state machine runs again. The handlers set it
    /// to 6000 to park the machine.
    /// </summary>
    private float waitTime;
    private bool hitEdge;
    private GameObject player;
    public float moveSpeed;
    /// <summary>
    /// The sign of moveVelocity gives the direction, and 0 means standing still.
    /// </summary>
    private float moveVelocity;

    /// <summary>
    /// True while chasing. It makes the switch to WalkToPlayer or to WalkBackToStartingPoint happen
    /// once per crossing of the range boundary, rather than every frame.
    /// </summary>
    private bool attacking;

    private Script_MonsterRange range;
    private Rigidbody2D monsterRigidBody;

    private int healthPoint;
    private bool playDamagedAnimation;
    private bool playDyingAnimation;

    private float t;
    private float duration;

    private bool isWalking;
    /// <summary>
    /// Makes the melt sound and animation swap happen only once, on the first hit that brings
    /// health to 5 or below.
    /// </summary>
    private bool hasMelted;

    /// <summary>
    /// When this is false, the monster ignores both the player and damage. Start sets it false only
    /// in Scene_Stage3_Level3.
    /// </summary>
    public bool activated;

    private AudioSource audio;
    private AudioClip melted;
    private AudioClip damaged;
    private AudioClip dead;

    /// <summary>
    /// Update copies nextState into currentState only when waitTime has run out. A state chosen
    /// during a frame therefore takes effect the next time the machine runs.
    /// </summary>
    private MudMonsterState currentState;
    private MudMonsterState nextState;

	// Use this for initialization
	void Start () {
        audio = GetComponent<AudioSource>();
        melted = Resources.Load<AudioClip>("Audio/Monster/MudMonster/Melt");
        damaged = Resources.Load<AudioClip>("Audio/Monster/MudMonster/Damage");
        dead = Resources.Load<AudioClip>("Audio/Monster/MudMonster/Dead");
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        waitTime = 0;
        hitEdge = false;
        player = GameObject.Find("Player");
        skeleton = GetComponentInChildren<SkeletonAnimation>();
        // This overwrites any moveSpeed value set in the inspector.
        moveSpeed = 1.3f;
        moveVelocity = 0;
        attacking = false;
        hasMelted = false;
        // Above 5 health the monster uses stone animations, and at 5 or less the melted ones. For
        // example, at 2 damage per hit health goes 10, 8, 6, 4, so the third hit melts it and the
        // fifth hit, from 2 to 0, kills it.
        healthPoint = 10;
        playDamagedAnimation = false;
        playDyingAnimation = false;
        t = 0f;
        duration = 0.1f;

        // For subscribing to target animation's starting point.
        // Note: This is set after Animation reaches SetupPose.
        skeleton.state.Start += delegate (AnimationState state, int trackIndex)
        {
            skeleton.skeleton.SetToSetupPose();
        };

        nextState = MudMonsterState.Idle;
        monsterRigidBody = GetComponent<Rigidbody2D>();


        //Enact this step if its level 3 
        //Doesn't Activate mud monster
        
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scene_Stage3_Level3") {
            activated = false; 
        } else {
            activated = true; 
        } 
        
    }

  
    
    private void FixedUpdate() {
     
        // Only x is driven here. Keeping the current y velocity leaves falling to the physics
        // engine.
        monsterRigidBody.velocity = new Vector2(moveVelocity,monsterRigidBody.velocity.y);
    }

    // Update is called once per frame
    void Update () {
		
        // Handling waiting time of entities' state changing.
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
        }
        else
        {
            // Correcting state.
            currentState = nextState;

            // State-machine.
            switch (currentState)
            {
                case MudMonsterState.Idle:
                    idleHandler();
                    break;
                case MudMonsterState.WalkToPlayer:
                    walkToPlayerHandler();
                    break;
                case MudMonsterState.WalkBackToStartingPoint:
                    walkBackToStartingPointHandler();
                    break;
                default:
                    break;
            }
        }

        //check if monster is dying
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

        // When the player is within 11 by 4 units and the monster is not already chasing, it
        // starts chasing now by zeroing waitTime. The attacking flag keeps this from firing every
        // frame, which would restart the walk animation each time. Health above 0 keeps a dead
        // monster from moving.
        if (Mathf.Abs(transform.position.x - player.transform.position.x) < 11.0f &&
            Mathf.Abs(transform.position.y - player.transform.position.y) < 4.0f && !attacking && activated && healthPoint > 0)
        {
            nextState = MudMonsterState.WalkToPlayer;
            // Reset current following state.
            waitTime = 0;

            attacking = true;
            isWalking = true;
        }
        else if ((Mathf.Abs(transform.position.x - player.transform.position.x) > 11.0f && attacking && activated || Mathf.Abs(transform.position.y - player.transform.position.y) > 4.0f && attacking && activated) && healthPoint > 0)
        {
            // Leaving range while chasing, meaning a horizontal gap over 11 or a vertical gap over
            // 4, sends the monster back to startingPoint. At exactly 11 or 4, neither branch
            // fires. && binds tighter than ||, so each side of the || checks attacking and
            // activated on its own.
            nextState = MudMonsterState.WalkBackToStartingPoint;
            // Reset current following state.
            waitTime = 0;

            attacking = false;
            isWalking = true;
        }

        // This is the same red-to-white flash as the monkey's, lasting about 0.1 s with duration
        // 0.1.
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

    /// <summary>
    /// Chooses the idle loop that matches the current health. Velocity is not changed here. It
    /// starts at 0, and OnTriggerEnter2D zeroes it before choosing Idle.
    /// </summary>
    private void idleHandler()
    {
        if (isWalking)
        {
            isWalking = false;
        }

        if (healthPoint > 5)
        {
            skeleton.state.SetAnimation(0, "Rock_Idle", true);
        }
        else
        {
            skeleton.state.SetAnimation(0, "melted_idle", true);
        }

        // Sets the following state time to a very big value.
        // (So it wont look at the player until certain state changed).
        waitTime = 6000;
    }

    private void walkToPlayerHandler()
    {
        setWalkingAnimation();

        // Overwrites the monster's direction.
        faceAndWalkToObject(player);
        
        // Sets the following state time to a very big value.
        // (So it wont look at the player until certain state changed).
        waitTime = 6000;
    }

    private void walkBackToStartingPointHandler()
    {
        setWalkingAnimation();

        faceAndWalkToObject(startingPoint);

        // Sets the following state time to a very big value.
        // (So it wont look at the player until certain state changed).
        waitTime = 6000;
    }

    private void setWalkingAnimation()
    {
        if (healthPoint > 5)
        {
            skeleton.state.SetAnimation(0, "stone_walk", true);
        }
        else
        {
            skeleton.state.SetAnimation(0, "melted_walk", true);
        }
    }

    /// <summary>
    /// The direction is set only when the state runs. A localScale.x of -1 faces toward larger x.
    /// Because the machine is then parked, the monster keeps walking this way even if its target
    /// moves past it, until a trigger or a range change zeroes waitTime.
    /// </summary>
    private void faceAndWalkToObject(GameObject obj)
    {
        if (transform.position.x < obj.transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            moveVelocity = moveSpeed;
        }
        else
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            moveVelocity = -moveSpeed;
        }
    }

    /// <summary>
    /// Damage only counts while activated. The melt branch is tested first, so a hit that takes
    /// health straight from 6 to 0 or below plays the melt only, and death waits for the next hit.
    /// </summary>
    private void triggerAttackedAnimation(int damage)
    {
        if (activated) {
            healthPoint -= damage;
            playDamagedAnimation = true;

            if (healthPoint <= 5 && !hasMelted)
            {
                audio.PlayOneShot(melted, 0.5f);
                // Swaps to the melted version of whichever animation fits the current state.
                if (currentState == MudMonsterState.Idle)
                {
                    skeleton.state.SetAnimation(0, "melted_idle", true);
                }
                else
                {
                    setWalkingAnimation();
                }
                hasMelted = true;
            }
            else if (healthPoint <= 0)
            {
                // Parks the state machine so that no handler replaces the died animation or the
                // zero velocity. The proximity checks cannot reset it either, because they require
                // health above 0.
                waitTime = 6000;

                audio.PlayOneShot(dead, 0.8f);
                levelManager.monstersKilled++;
                skeleton.state.SetAnimation(0, "died", false);


                moveVelocity = 0;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                GetComponent<BoxCollider2D>().enabled = false;

                StartCoroutine("playMonsterDyingAnimation");

            } else {
                audio.PlayOneShot(damaged, 0.8f);
            }
        }
    }

    private IEnumerator playMonsterDyingAnimation()
    {
        // Waits for three quarters of the died clip's length, read from the skeleton data. A 2 s
        // clip, for example, gives 1.5 s. Update then runs the alpha fade at 0.7 per second and
        // destroys the object at 0.
        yield return new WaitForSeconds(skeleton.skeleton.data.FindAnimation("died").duration * 3f/ 4f);

        playDyingAnimation = true;

    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        // Both the patrol edges and the walk home end here. While chasing, attacking stays true,
        // so the monster stays idle at an edge until the player leaves range, and then the walk
        // back begins.
        if (hit.name.Contains("Edge") || hit.name.Contains("MonsterStartingPoint"))
        {
            moveVelocity = 0;

            nextState = MudMonsterState.Idle;
            waitTime = 0;
        }
    }

}
