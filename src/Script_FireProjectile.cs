using UnityEngine;
using System.Collections;

/// <summary>
/// Fireball that flies right from its spawn rotation, burns big-hit trees, damages plant monsters
/// and flips fire switches, then explodes and removes itself.
/// </summary>
public class Script_FireProjectile : MonoBehaviour {

	private Animator animator;

	private bool playExplosionAnimation;

    [SerializeField]
	private ParticleSystem fireballExplosion;
	[SerializeField]
	private ParticleSystem fireballTrail; 

	void Start () {

		animator = GetComponentInChildren<Animator> ();
		playExplosionAnimation = false;

		// A single impulse at spawn sets the speed; nothing pushes it afterwards, so mass and drag
		// decide how far it travels.
		transform.GetComponent <Rigidbody2D> ().AddForce (transform.right * 10, ForceMode2D.Impulse);
	}

	void Update () {
		
		if (playExplosionAnimation) {

			if (animator.GetCurrentAnimatorStateInfo(0).IsName("explo")) {

				// Clears the flag once the "explo" state has nearly finished and no transition is
				// running.
				if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 0.99f && animator.IsInTransition(0) == false) {

					playExplosionAnimation = false;

				}

			}

		}

	}

	IEnumerator removeFireProjectile (float duration) {

		// Start the animation, have to stop its self from moving and also wait for the duration
		animator.SetTrigger ("Explosion");
		playExplosionAnimation = true;
		// Zeroing velocity keeps the explosion in place while the coroutine waits out its
		// duration.
		transform.GetComponent <Rigidbody2D> ().velocity = new Vector2 (0, 0);
		yield return new WaitForSeconds(duration);
		Destroy (gameObject);

	}

	void OnTriggerEnter2D (Collider2D hit) {

		// If the projectile hits anything other than the player, fragments, monster bullets, untagged objects or damagers, it will run this code
		if (hit.gameObject.tag != "Player" 
			&& hit.gameObject.tag != "Fragment" 
			&& hit.gameObject.tag != "MonsterBullet" 
			&& hit.gameObject.tag != "Untagged" 
			&& hit.gameObject.tag != "Damager") {

			fireballTrail.Stop ();
			fireballExplosion.Simulate (0.0f, true, true);
			fireballExplosion.Play ();

            // Check to see if the projectile hits a tree and if it is big
			if (hit.gameObject.tag == "Tree") {

				// Exact float compare: only a projectile scaled to exactly 2 on x counts as big
				// enough to burn a tree.
				if(transform.localScale.x == 2.0f) {
                    
					// RequireReceiver logs an error if the tree has no triggerBurnAnimation
					// method.
					hit.SendMessage ("triggerBurnAnimation", SendMessageOptions.RequireReceiver);

				}

            // Check to see if the fireball hits a plant monster
			} else if (hit.gameObject.tag == "PlantMonster") {

				int damage;
				// Damage size goes by the object name containing "Big", not by its scale as with
				// trees.
				if (transform.name.Contains("Big")) {
					damage = PlayerPrefs.GetInt ("BigFireballDamage", 5);
				} else {
					damage = PlayerPrefs.GetInt ("FireballDamage", 1);
				}

				hit.SendMessage ("triggerAttackedAnimation", damage, SendMessageOptions.RequireReceiver);

            // Check if it hits a fire trigger to turn on the big fireballs
            } else if (hit.gameObject.tag == "FireTrigger") {
                if (transform.name.Contains("Big"))
                {
                    hit.SendMessage("switchActivated");
                }
            
			}

			// Clean and end with a coroutine
			StartCoroutine("removeFireProjectile", fireballExplosion.duration);

		}

	}

	/// <summary>
	/// Leaving every camera view destroys the projectile, even mid-explosion.
	/// </summary>
	void OnBecameInvisible () {

		Destroy (gameObject);

	}

}
