/*
 * Burns and removes a tree. triggerBurnAnimation starts the Burn animation, plays a sound and
 * disables the collider, and Update then fades the Spine skeleton out once the burned state is
 * underway.
 */
using UnityEngine;
using Spine.Unity;

public class Script_PalmTree : MonoBehaviour {

	private Animator animator;

	private bool playBurnAnimation;

	private AudioSource audio;
	private AudioClip activatedSound;

	// Use this for initialization
	void Start () 
	{
		animator = GetComponentInChildren<Animator> ();
		audio = GetComponent<AudioSource> ();
		activatedSound = Resources.Load<AudioClip> ("Audio/Object/Tree/Burning");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (playBurnAnimation) {
			if (animator.GetCurrentAnimatorStateInfo (0).IsName ("burned")) {
				if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 0.1f && !animator.IsInTransition (0)) {
					var skeleton = GetComponent<SkeletonAnimator> ().skeleton;
					if (skeleton.A > 0.0f) {
						// Alpha drops 0.7 per second, so from 1 it reaches 0 after about 1.43
						// seconds and the object is destroyed.
						skeleton.A -= 0.7f * Time.deltaTime;
					}
					if (skeleton.A <= 0.0f) {
						Destroy (gameObject);
						playBurnAnimation = false;
					}
				}
			}		
		}
	}


	public void triggerBurnAnimation ()
	{
		animator.SetTrigger ("Burn");
		playBurnAnimation = true;
		audio.PlayOneShot (activatedSound, 0.3f);
		GetComponent<BoxCollider2D> ().enabled = false;
	}

}
