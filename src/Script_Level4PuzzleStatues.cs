/*
 * A statue switch. When switchActivated is called while the puzzle is initialized and this
 * statue's fire is out, it plays a sound, lights the fire and reports to the puzzle's
 * checkStatues. If the fire is already burning, a repeat call does nothing, so one statue cannot
 * raise the count twice.
 */
using UnityEngine;

public class Script_Level4PuzzleStatues : MonoBehaviour {

    [SerializeField] private Script_BrightForestLevel4Puzzle mainScript;
    [SerializeField] private ParticleSystem fire;

    private AudioSource audio;
    private AudioClip activatedSound;

    void Start () {
        audio = GetComponent<AudioSource>();
        activatedSound = Resources.Load<AudioClip>("Audio/Object/Torch/LightUp");
    }

    public void switchActivated()
    {
        if (!fire.isPlaying && mainScript.puzzleInitialized)
        {
            audio.PlayOneShot(activatedSound);
            fire.Simulate(0.0f, true, true);
            fire.Play(true);

            mainScript.checkStatues();
        }
    }
}
