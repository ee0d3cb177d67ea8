/*
 * A hostage plays a looping "kidnapped" animation until a player's edge collider enters its
 * trigger. While the player stays, a loading circle drains over coolDownTime seconds, and leaving
 * resets it. When the circle empties, the release animation plays, unlock flags and 5 coins are
 * saved to PlayerPrefs once per character, and a text tween plays. After waitTime seconds the
 * skeleton fades out and the object is destroyed.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class Script_Hostage : MonoBehaviour {
 
 private SkeletonAnimation hostage;
 
 public bool canBeRescued;
 private bool isBeingRescued;
 public bool isRescued;
 public bool fading;
 private float coolDownTime;
 private float waitTime;
 
 public GameObject loadingCircle;
 public GameObject loadingCircleBG;
 private Image loadingCircleImage;
 
 public TweenPosition hostageTextTweenPosition;
 public Text hostageText;
 
 private AudioSource audio;
 private AudioClip activatedSound;
 private AudioClip doneSound;
	
	// Use this for initialization
	void Start () {
	 
  audio = GetComponent<AudioSource>();
	    activatedSound = Resources.Load<AudioClip>("Audio/Hostage/Saving");
	    doneSound = Resources.Load<AudioClip>("Audio/Hostage/Saved");
	 
	 // These three names can never be rescued, so the triggers and Update do nothing for them.
	 if (name != "Froggy" && name != "Si Kosong" && name != "Aditas") {
	  canBeRescued = true;
	 }
	 
	 else {
	  canBeRescued = false;
	 }
	 
  isBeingRescued = false;
  isRescued = false;
  
  fading = false;
  
  coolDownTime = 5;
  waitTime = 3f;
  
  loadingCircleImage = loadingCircle.GetComponent<Image>();
  
  hostage = GetComponent<SkeletonAnimation>();
  
  hostage.state.SetAnimation(0, "kidnapped", true);
  
  hostageTextTweenPosition = GameObject.Find("Text_Hostage").GetComponent<TweenPosition>();
  
  hostageText = GameObject.Find("Text_Hostage").GetComponent<Text>();
 }
	
	// Update is called once per frame
	void Update () { 	 
  if (canBeRescued)
  {
   if (isBeingRescued && !isRescued) {
    // The fill drops by 1/coolDownTime per second, so with coolDownTime 5 a full circle of 1
    // empties after 5 seconds of unbroken contact.
    loadingCircleImage.fillAmount -= 1f/coolDownTime*Time.deltaTime;
    
    if (loadingCircleImage.fillAmount <= 0) {
     releaseAnimation();
     
     unlockCharacter();

     isRescued = true;
    }
   }
   
   else if (isRescued && !fading) {
    // The 3-second wait lets the release animation and text show before the fade begins.
    if (waitTime > 0) {
     waitTime -= Time.deltaTime;
    }
    
    else {
     if (hostage.skeleton.a > 0) {
      // Alpha falls by 0.7 per second, so a fade from 1 takes about 1.4 seconds.
      hostage.skeleton.a -= 0.7f * Time.deltaTime;
     }
     
     if (hostage.skeleton.a <= 0) {
      Destroy(gameObject);
      fading = true;
     }
    }
   }
  }
 }

 public void releaseAnimation() {
  audio.PlayOneShot(doneSound);
  loadingCircle.gameObject.SetActive(false);
  loadingCircleBG.gameObject.SetActive(false);
  
  hostage.state.SetAnimation(0, "releasing", false);
  // A delay of 0 queues the looping "released" animation to start when "releasing" ends.
  hostage.state.AddAnimation(0, "released", true, 0);
 }
 
 public void unlockCharacter() {
  // The Mickey rescue also unlocks Sharkhead; every other hostage unlocks the key built from its
  // own name.
  if (name.Contains ("Mickey")) {
   // Coins are granted only when the flag is not yet set, so rescuing the same character again
   // earns nothing.
   if (PlayerPrefs.GetInt("MickeyUnlocked") != 1) {
    PlayerPrefs.SetInt("MickeyUnlocked", 1);
    PlayerPrefs.SetInt("SharkheadUnlocked", 1);
    hostageText.text += "\n5 GOLDS EARNED!";
    
    int currentgoldAmount = PlayerPrefs.GetInt("coinAmount",0);
    currentgoldAmount += 5;
    
    PlayerPrefs.SetInt("coinAmount",currentgoldAmount);
   }
  }
  
  else {
   if (PlayerPrefs.GetInt(name+"Unlocked") != 1) {
    PlayerPrefs.SetInt(name+"Unlocked", 1);
    hostageText.text += "\n5 GOLDS EARNED!";
    
    int currentgoldAmount = PlayerPrefs.GetInt("coinAmount",0);
    currentgoldAmount += 5;
    
    PlayerPrefs.SetInt("coinAmount",currentgoldAmount);
   }
  }
  
  hostageTextTweenPosition.PlayForward();
 }
 
 void OnTriggerEnter2D(Collider2D hit) {
  if (hit.tag == "Player") {
   // Only an edge collider tagged Player starts or cancels a rescue.
   if (hit is EdgeCollider2D) {
    if (!isRescued && !isBeingRescued) {
     if (canBeRescued) {
      audio.PlayOneShot(activatedSound);
      loadingCircle.gameObject.SetActive(true);
      loadingCircleBG.gameObject.SetActive(true);
      isBeingRescued = true;
     }
    }
   }
  }
 }
 
 void OnTriggerExit2D(Collider2D hit) {
  if (hit.tag == "Player") {
   if (hit is EdgeCollider2D) {
    if (!isRescued && isBeingRescued) {
     if (canBeRescued) {
      loadingCircle.gameObject.SetActive(false);
      loadingCircleBG.gameObject.SetActive(false);
      // Leaving refills the circle, so partial progress is lost.
      loadingCircleImage.fillAmount = 1f;
      isBeingRescued = false;
     }
    }
   }
  }
 }
}
