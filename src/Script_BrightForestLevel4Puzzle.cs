/*
 * Runs a three-torch puzzle. When the player's edge collider enters the area, two of the three
 * statue fires light at random. Each Script_Level4PuzzleStatues switch that lights its own fire
 * then calls checkStatues, and when the count reaches 3 the next torch lights and a new random
 * pair of statues is lit. After the third torch, the moving platform is set moving with a sound
 * and a camera shake. Leaving the area before that puts the statue fires out, but torches that are
 * already lit stay lit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_BrightForestLevel4Puzzle : MonoBehaviour
{

    [SerializeField] private ParticleSystem[] torches;
    [SerializeField] private ParticleSystem[] statues;
    [SerializeField] private Script_Level4PuzzleFireMovingPlatform movingPlatform;

    /// <summary>
    /// The statue switches only count while this is true, which is while the player is inside the
    /// area.
    /// </summary>
    public bool puzzleInitialized;
    private int torchesLighted;
    private int statuesLighted;

    private AudioSource audio;
    private AudioClip activatedSound;
    private AudioClip allActivatedSound;

    void Start()
    {
        puzzleInitialized = false;
        torchesLighted = 0;
        statuesLighted = 0;

        audio = GetComponent<AudioSource>();
        activatedSound = Resources.Load<AudioClip>("Audio/Object/Stage1Level4/Activated");
        allActivatedSound = Resources.Load<AudioClip>("Audio/Object/BigObjectMove");
    }

    private void generateRandomLightedStatues()
    {
        // Starting at 2 means a single further checkStatues call brings the count to 3.
        statuesLighted = 2;
        setUpStatues();
    }

    private void setUpStatues()
    {
        //Temporary list
        List<int> indexList = new List<int>();
        indexList.Add(0);
        indexList.Add(1);
        indexList.Add(2);

        // Indices are drawn without replacement. For example, with statuesLighted 2 the first draw
        // picks from [0,1,2] and removes that entry, and the second draw picks from the two that
        // are left, so the same statue is never lit twice.
        for (int i = 0; i < statuesLighted; i++)
        {
            //Generate a random int within temporary list's count
            int index = Random.Range(0, indexList.Count);
            int statueIndex = indexList[index];

            //Remove the random element from temporary list
            indexList.RemoveAt(index);

            statues[statueIndex].Simulate(0.0f, true, true);
            statues[statueIndex].Play(true);
        }
    }

    //If torch goes out, deactivate all statues.
    private void deactivateStatues()
    {
        for (int i = 0; i < statues.Length; i++)
        {
            if (statues[i].isPlaying)
            {
                statues[i].Stop(true);
            }
        }
    }

    public void checkStatues()
    {
        statuesLighted++;

        if (statuesLighted == 3)
        {
            torchesLighted++;
            lightUpTorches();
        }
    }

    public void lightUpTorches()
    {
        // torchesLighted is a 1-based count, so torch n sits at index n-1. It must already be at
        // least 1 when this runs.
        int index = torchesLighted;
        index--;
        
        if (!torches[index].isPlaying)
        {
            audio.PlayOneShot(activatedSound);
            torches[index].Simulate(0.0f, true, true);
            torches[index].Play(true);
        }

        //All torches has been lighted but not yet end.
        if (torchesLighted == 3)
        {
            //Sound
            audio.PlayOneShot(allActivatedSound);
            //Move the platform
            movingPlatform.platformActivated = true;
            Script_CameraFunctions.Shake(0.5f, 0.2f);
        }
        else
        {
            // The statue fires go out and two are relit at random, which resets statuesLighted to
            // 2 for the next torch.
            deactivateStatues();
            generateRandomLightedStatues();
        }
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        // Once the platform has been activated, re-entering the area no longer relights the
        // statues.
        if (hit.tag == "Player" && hit is EdgeCollider2D && !movingPlatform.platformActivated)
        {
            generateRandomLightedStatues();
            puzzleInitialized = true;
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D && !movingPlatform.platformActivated)
        {
            deactivateStatues();
            puzzleInitialized = false;
        }
    }
}
