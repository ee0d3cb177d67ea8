/*
 * A switch that only acts while the tail flame is out. It plays a sound, lights the flame and
 * makes the boulder's rigidbody non-kinematic so physics moves it. Through the boulderSound
 * coroutine, a wood-break sound follows half a second later. Once the flame is playing, further
 * calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class Script_Stage3Level4BoulderTrigger : MonoBehaviour {

    [SerializeField]
    private ParticleSystem tailFlame;
    public Rigidbody2D boulderRigidBody2D;

    private AudioSource audio;
    private AudioClip breakSound;
    private AudioClip activatedSound;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();
        breakSound = Resources.Load<AudioClip>("Audio/Object/WoodBreak");
        activatedSound = Resources.Load<AudioClip>("Audio/Object/Torch/LightUp");
    }

    public void switchActivated()
    {
        if (!tailFlame.isPlaying)
        {
            audio.PlayOneShot(activatedSound, 0.8f);
            tailFlame.Simulate(0.0f, true, true);
            tailFlame.Play(true);
            boulderRigidBody2D.isKinematic = false;
            StartCoroutine("boulderSound");
        }
    }

    private IEnumerator boulderSound()
    {
        yield return new WaitForSeconds(0.5f);
        audio.PlayOneShot(breakSound);
    }

}
