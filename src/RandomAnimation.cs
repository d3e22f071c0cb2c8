/*
 * Plays animations through the AnimationManager on the same GameObject. After a delay drawn from
 * durationBetweenPlays.Random(), a frame that finds the manager idle starts either animationId or,
 * in play-all mode, the next clip in order, optionally writing the object's name and the clip name
 * to a label. Play-all mode ends after the last clip and can then deactivate this object and
 * activate another. Context-menu entries crossfade, loop, or run a timed crossfade test whose
 * countdown pauses the play timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomAnimation : MonoBehaviour {

    public int animationId;

    public bool playAllAnims;
    /// <summary>
    /// Index of the next clip in play-all mode; reset to 0 once every clip has been started.
    /// </summary>
    private int atAnim;
    public bool useAnimInfo;
    [Range(0,2)]
    public int section;

    public Text label;
    public bool turnOffWhenDone;
    public GameObject enableWhenDone;

    private float duration;

    public int secondAnimationId = -1;
    public Vector2 durationBetweenPlays = Vector2.zero;
    public float crossFadeIn = -1;
    public float crossFadeDuration = 0.3f;
    /// <summary>
    /// Countdown for the crossfade test; while positive, Update skips normal playback.
    /// </summary>
    private float internalFade = -1;

    [SerializeField]
    private AnimationManager animManager;

    void Start()
    {
        animManager = GetComponent<AnimationManager>();
        // Update and the context-menu methods use animManager, so they depend on this running
        // first.
        animManager.Init();
        duration = durationBetweenPlays.Random();
    }

    void Update()
    {
        // Example: with crossFadeIn 0.5, CrossFade sets 0.5, and about half a second later
        // secondAnimationId fades in over crossFadeDuration. With the default of -1 the countdown
        // never starts.
        if (internalFade > 0) {
            internalFade -= Time.deltaTime;
            if (internalFade <= 0) {
                animManager.PlayCrossFade(secondAnimationId, crossFadeDuration);
            }
            return;
        }

        duration -= Time.deltaTime;
        if (duration < 0)
        {
            // If the manager is still busy, the delay is still redrawn, so the next try waits a
            // full new delay.
            if (animManager != null && !animManager.IsPlaying())
            {
                if (playAllAnims) {
                    if (label != null) {
                        label.text = gameObject.name+" : "+animManager.animationNames[atAnim];
                    }
                    animManager.PlayAnim(atAnim++);
                    // With 3 clips, clips 0, 1 and 2 play in turn; after clip 2, atAnim is 3, so
                    // the mode ends.
                    if (atAnim >= animManager.animationClips.Count) {
                        atAnim = 0;
                        playAllAnims = false;
                        if (turnOffWhenDone) {
                            gameObject.SetActive(false);
                        }
                        if (enableWhenDone != null) {
                            enableWhenDone.SetActive(true);
                        }
                    }
                }
                else {
                    animManager.PlayAnim(animationId);
                    if (label != null) {
                        label.text = gameObject.name+" : "+animManager.animationNames[animationId];
                    }
                }
            }
            duration = durationBetweenPlays.Random();
        }
    }

    [ContextMenu("Change Anim")]
    public void ChangeAnimation() {
        animManager.CrossFade(animationId, 0.3f);
    }

    [ContextMenu("Loop Anim")]
    public void LoopAnimation() {
        if (useAnimInfo) {
            // Passes true and the chosen section (0 to 2) through to the manager.
            animManager.PlayAnimLoop(animationId, true, section);
        }
        else {
            animManager.PlayAnimLoop(animationId);
        }
    }

    [ContextMenu("Cross Fade Test")]
    public void CrossFade() {
        animManager.PlayAnim(animationId);
        internalFade = crossFadeIn;
    }
}
