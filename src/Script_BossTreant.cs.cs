/*
 * Drives a boss monster that starts with 5 health and a green tint on its Spine skeleton. While
 * the child range reports the player in range, it turns to face the player and sets the animator's
 * Attack flag. Damage arrives through triggerAttackedAnimation, which flashes the tint from red
 * back to green; at zero health it also triggers the burned animation and disables the collider.
 * Update then fades the skeleton out near the end of that animation, moves the object back to its
 * Awake position, resets its stats and deactivates it so it can be shown again.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;

public class Script_BossTreant : MonoBehaviour
{
	/// <summary>
	/// Captured in Awake, before Start, so the respawn point is where the object was placed rather
	/// than where it is when it dies.
	/// </summary>
	Vector3 startingPosition;
	Script_Anthony anthonyObject;
	ParticleSystem hitParticle;
	Script_MonsterRange range;
	Skeleton skeleton;
	Animator animator;

	bool playDyingAnimation;
	bool playDamagedAnimation;

	GameObject player;

	int healthPoint;
	/// <summary>
	/// Blend factor of the hit flash, from 0 to 1; with duration 0.1 at 60 fps each frame adds
	/// about 0.167, so the flash lasts about six frames.
	/// </summary>
	float t;
	float duration;

	AudioSource audio;
	AudioClip damaged;
	AudioClip dead;

	void Awake()
	{
		startingPosition = transform.position;
	}

	// Use this for initialization
	void Start ()
	{
		//Audio
		audio = GetComponent<AudioSource>();
		damaged = Resources.Load<AudioClip>("Audio/Monster/Treant/Damage");
		dead = Resources.Load<AudioClip>("Audio/Monster/Treant/Dead");

		//Initialize the Anthony object in order to deduct invulnability point if necessary
		anthonyObject = GameObject.Find("Anthony").GetComponent<Script_Anthony>();

		//Initialize the hit particle
		hitParticle = transform.Find("Hit").GetComponent<ParticleSystem>();

		//Initialize the monster range
		range = GetComponentInChildren<Script_MonsterRange>();

		healthPoint = 5;
		playDyingAnimation = false;
		playDamagedAnimation = false;

		t = 0;
		duration = 0.1f;

		//Initialize the animator attached to the monster character
		animator = GetComponentInChildren<Animator>();

		//Initialize the player so that the monster can face the player to the left or right
		player = GameObject.Find("Player");
		skeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
		skeleton.SetColor(Color.green);
	}
	// Update is called once per frame
	void Update ()
	{
		//Play damaged animation
		if (playDamagedAnimation)
		{
			// Color.Lerp clamps its factor, so a t that overshoots 1 still draws plain green
			// before the flash resets.
			skeleton.SetColor(Color.Lerp(Color.red,Color.green,t));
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
		if (playDyingAnimation)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("burned"))
			{
				// The fade waits until the burned state is 90% played and not blending out; at 0.7
				// alpha per second a full fade takes about 1.4 seconds.
				if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !animator.IsInTransition(0))
				{
					Skeleton fadingSkeleton = GetComponentInChildren<SkeletonAnimator>().skeleton;
					if (fadingSkeleton.a > 0)
					{
						fadingSkeleton.a -= 0.7f * Time.deltaTime;
					}
					if (fadingSkeleton.a <= 0)
					{
						// Stats are reset before deactivation so a reactivated boss returns with
						// full health, full alpha and an enabled collider.
						transform.position = startingPosition;
						resetStats();
						gameObject.SetActive(false);
						playDyingAnimation = false;
					}
				}
			}
		}
		else //Play 'normal' animation
		{
			if (range != null)
			{
				if (range.inRange)
				{
					animator.SetBool("Attack", true);
					if (player.transform.position.x > transform.position.x)
					{
						// Only exact scales of 1 or -1 are flipped, so any other x scale is left
						// as it is.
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

	//Called by an animation event
	void playerInRange()
	{
		animator.SetBool("Attack", true);
	}

	//Called by an animation event
	void playerOutOfRange()
	{
		animator.SetBool("Attack", false);
	}

	/// <summary>
	/// Damage can push health below zero; any result at or below zero takes the death branch.
	/// </summary>
	void triggerAttackedAnimation(int damage)
	{
		healthPoint -= damage;
		playDamagedAnimation = true;
		if (!playDyingAnimation)
		{
			// Simulate with restart set rewinds the particle system and its children to time zero,
			// so rapid hits replay the burst from the start.
			hitParticle.Simulate(0f,true,true);
			hitParticle.Play(true);
		}
		if (healthPoint <= 0)
		{
			audio.PlayOneShot(dead, 0.8f);
			anthonyObject.deductInvulnabilityPoint();
			animator.SetTrigger("Burned");
			playDyingAnimation = true;
			GetComponent<BoxCollider2D>().enabled = false;
		}
		else
		{
			audio.PlayOneShot(damaged, 0.8f);
		}
	}

	void resetStats()
	{
		healthPoint = 5;
		// Alpha is restored to 1 because the death fade drove it to zero or below.
		skeleton.a = 1f;
		GetComponent<BoxCollider2D>().enabled = true;
		animator.Play("idle");
		playDyingAnimation = false;
		playDamagedAnimation = false;
	}
}
