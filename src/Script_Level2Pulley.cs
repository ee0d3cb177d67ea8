/*
 * Each frame, checks whether layer 0 of the Animator is in the "scroll down" state. The first time
 * it is, every child particle system that is not already playing is started and the camera shakes
 * once. When that state's clip is nearly finished, the box collider is disabled.
 */
using UnityEngine;

public class Script_Level2Pulley : MonoBehaviour {

    private Animator animator;
    private ParticleSystem[] particles;
    private bool particlesStarted;

	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
        particles = GetComponentsInChildren<ParticleSystem>();
        particlesStarted = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("scroll down"))
        {
            //Activate particle effects
            if (!particlesStarted)
            {
                foreach (ParticleSystem particle in particles)
                {
                    if (!particle.isPlaying)
                    {
                        // withChildren is false because GetComponentsInChildren already lists each
                        // nested system, and each one gets its own call.
                        particle.Simulate(0.0f, false, true);
                        particle.Play();
                    }
                }

    
                Script_CameraFunctions.Shake(1f, 0.15f);
                particlesStarted = true;
            }

            // A normalizedTime of 0.99 means 99% of the clip has played. The transition check
            // keeps the collider on while the animator is still blending.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f &&
                !animator.IsInTransition(0))
            {
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }
	}
}
