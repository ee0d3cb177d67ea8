using UnityEngine;
using System.Collections;

/// <summary>
/// Waterball counterpart of the fireball: grows big-hit trees, damages fire monsters and flips
/// water switches.
/// </summary>
public class Script_WaterProjectile : MonoBehaviour {

	private Animator animator;

    private bool playExplosionAnimation;

	[SerializeField]
	private ParticleSystem waterballTrail;

	void Start () {

		animator = GetComponentInChildren<Animator> ();
		playExplosionAnimation = false;

		// One impulse at spawn; speed afterwards depends on the Rigidbody2D settings.
		transform.GetComponent <Rigidbody2D> ().AddForce (transform.right * 10, ForceMode2D.Impulse);
	}

	void Update () {

		if (playExplosionAnimation) {

			if (animator.GetCurrentAnimatorStateInfo(0).IsName("explo")) {

				if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 0.99f && animator.IsInTransition(0) == false) {

					playExplosionAnimation = false;

				}

			}

		}
	}

	IEnumerator removeWaterProjectile (float duration) {

        // Start the animation, have to stop its self from moving and also wait for the duration
        animator.SetTrigger("Explosion");
        playExplosionAnimation = true;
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
	
			waterballTrail.Stop ();

			// Check if the projectile hits a tree and if it is big
			if (hit.gameObject.tag == "Tree") {

				// Exact float compare: only a scale of exactly 2 on x grows a tree.
				if(transform.localScale.x == 2.0f) {

					hit.SendMessage ("triggerGrowAnimation", SendMessageOptions.RequireReceiver);

				}

			// Check if the waterball hit a fire monster
			} else if (hit.gameObject.tag == "FireMonster") {

				int damage;
				// Big versus normal damage is chosen by the object name, not the scale.
				if (transform.name.Contains("Big")) {
					damage = PlayerPrefs.GetInt ("BigWaterballDamage", 5);
				} else {
					damage = PlayerPrefs.GetInt ("WaterballDamage", 1);
				}

				hit.SendMessage ("triggerAttackedAnimation", damage, SendMessageOptions.RequireReceiver);

			// Check if it hits the water trigger to turn on the big waterballs
            } else if (hit.gameObject.tag == "WaterTrigger") {
				if (transform.name.Contains("Big"))
                {
                    hit.SendMessage ("switchActivated");
                }
           
			}

			// Clean and end with a coroutine 
			StartCoroutine("removeWaterProjectile", 0.6f);

		}

	}

	/// <summary>
	/// Destroys the projectile once no camera sees it.
	/// </summary>
	void OnBecameInvisible () {

		Destroy (gameObject);

	}

}
