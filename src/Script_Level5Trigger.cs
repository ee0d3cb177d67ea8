/*
 * A switch that only acts while the target platform's platformActivated is false. It lights its
 * fire if the fire is not already playing, plays a sound at 0.8 volume, shakes the camera and
 * calls activatePlatform on the Script_MovingPlatform.
 */
using UnityEngine;
public class Script_Level5Trigger : MonoBehaviour {

    public Script_MovingPlatform targetPlatform;
    public ParticleSystem fire;

    private AudioSource audio;
    private AudioClip activatedSound;
    
    void Start () {
        audio = GetComponent<AudioSource>();
        activatedSound = Resources.Load<AudioClip>("Audio/Object/BigObjectMove");
    }

    public void switchActivated()
    {
        if (!targetPlatform.platformActivated)
        {
            if (!fire.isPlaying)
            {
                fire.Simulate(0.0f, true, true);
                fire.Play(true);
            }

            audio.PlayOneShot(activatedSound, 0.8f);
            Script_CameraFunctions.Shake(0.2f, 0.1f);
            targetPlatform.activatePlatform();
        }
    }
}
