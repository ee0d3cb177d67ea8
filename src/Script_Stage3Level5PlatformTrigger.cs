/*
 * A switch that only acts while its tail flame is out. It plays a sound, lights the flame and
 * plays the platform's TweenPosition forward. Once the flame is playing, further calls do nothing,
 * so the tween is not restarted.
 */
using UnityEngine;

public class Script_Stage3Level5PlatformTrigger : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem tailFlame;
    public TweenPosition platformTweenPosition;

    private AudioSource audio;
    private AudioClip activatedSound;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();
        activatedSound = Resources.Load<AudioClip>("Audio/Object/BigObjectMove");
    }

    public void switchActivated()
    {
        if (!tailFlame.isPlaying)
        {
            audio.PlayOneShot(activatedSound);
            tailFlame.Simulate(0.0f, true, true);
            tailFlame.Play(true);
            //Play the tween position for the platform
            platformTweenPosition.PlayForward();
        }
    }
}
