/*
 * Runs a step-by-step tutorial overlay from inspector-configured entries, each tying a step id to
 * highlight images, an animation, extra objects, a sound and an optional time pause. ShowTutorial
 * looks an entry up by id, switches its pieces on, hands it to the OnShowPopup event and records
 * it as the open step; while one is open, further ShowTutorial calls are ignored. SetTarget and
 * SetDescription adjust the open step, UpdateHand re-aims a pointing hand every frame, and
 * TutorialClosed switches the pieces off, marks the entry shown and runs the completion callback.
 */
using System;
using System.Collections.Generic;
using TMPro;
using FenleLio;
using FenleLio.Audio;
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Debug = UnityEngine.Debug;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// One step as configured in the inspector. hasShown is set by TutorialClosed and makes a later
    /// ShowTutorial without allowMultiShow skip the step and just run its callback; onClose is a
    /// delegate, which Unity does not serialize, so it only holds what code assigns.
    /// </summary>
    [Serializable]
    public class TutorialInfo
    {
        public string id;
        public string soundId = string.Empty;
        public Sprite background;
        public string header;
        public string description;
        public string gifLocation;
        public float volume;
        public bool hasShown;
        /// <summary>
        /// When set, ShowTutorial sets Time.timeScale to 0; TimeManager's clock uses unscaled time
        /// and keeps running.
        /// </summary>
        public bool pauseTime;
        public TutorialAnimation anim;
        public List<TutorialRectShaderInfo> shaderInfos = new List<TutorialRectShaderInfo>();
        public List<GameObject> enableWhenActive = new List<GameObject>();
        public Action onClose;
    }

    /// <summary>
    /// Links a highlight image to the rect it frames when the step opens; placeHandInMiddle decides
    /// in PlaceHand whether the pointing hand is shown and aimed at this highlight.
    /// </summary>
    [Serializable]
    public class TutorialRectShaderInfo
    {
        public TutorialRectToShaderSetter tutorialImg;
        public RectTransform target;
        public bool placeHandInMiddle;
    }
    
    /// <summary>
    /// Pointing-hand setup read by UpdateHand: the angle of forwardDirection is added to the aim
    /// angle, and currentTarget is runtime-only, set by PlaceHand.
    /// </summary>
    [Serializable]
    public class HandInfo
    {
        public AnimationManager handAnim;
        public RectTransform textFollower;
        public TextMeshProUGUI textFollowerText;
        public Vector3 forwardDirection;
        public float extraOffset;
        public float extraRotation;
        [NonSerialized]
        public TutorialRectToShaderSetter currentTarget;
    }

    [Serializable]
    public class ColorFader
    {
        public Gradient colors;
        public ColorLerper lerper;
    }

    /// <summary>
    /// A concrete non-generic subclass lets Unity serialize the event and show it in the inspector;
    /// ShowTutorial raises it with the entry being opened.
    /// </summary>
    [Serializable]
    public class UnityEventOpenTutorial : UnityEvent<TutorialInfo>
    {
    }
    
    public HandInfo hand;
    public GameObject charTutorial;
    public GameObject TutorialBox;
    [Tooltip("This should be a ui image that covers parts of the screen")]
    public ColorFader fadeImageLerper;
    [SerializeField]
    public UnityEventOpenTutorial OnShowPopup;
    
    public List<TextMeshProUGUI> availableTextFields = new List<TextMeshProUGUI>();
    public List<TutorialInfo> infos = new List<TutorialInfo>();
    public GameObject handObject, textBoxObject, oldGuyObject;
    
    /// <summary>
    /// Id of the open step, empty when none; while it is non-empty ShowTutorial returns at once,
    /// and TutorialClosed acts only when it is non-empty.
    /// </summary>
    private string lastOpenedTutorial = string.Empty;
    /// <summary>
    /// Index into infos of the step last opened, -1 before any; TutorialClosed clears the id string
    /// but leaves this index as it was.
    /// </summary>
    private int lastOpenedTutorialId = -1;
    /// <summary>
    /// Completion callback of the current ShowTutorial call. Each path that runs it copies and
    /// nulls the field first, so a callback that opens another tutorial can store its own callback
    /// without having it wiped.
    /// </summary>
    private Action callback;
    private bool hasInited;
    public Vector3 FirstBoxPosition, FirstCharPosition, SecondBoxPosition, SecondCharPosition, ThirdBoxPosition, ThirdCharPosition;
    
    public static bool abTesting
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Numbering starts at 1 and is the value ShowTutorial sends to analytics; Length is also what
    /// GetTutorialStep returns for an id it does not know.
    /// </summary>
    public enum TutorialStepEnum
    {
        LightPunch = 1,
        LightKick,
        Block,
        PickUserName,
        PickHero,
        SelectChest,
        StartChest,
        UnlockChest,
        GoToItems,
        PickItem,
        UpgradeItem,
        EquipItem,
        GoToFightTab,
        StartSecondFight,
        SpecialAttack1,
        SpecialAttack2,
        RageAttack,
        StartThirdFight,
        Emoji,
        TutorialComplete,
        Length
    }
    
    // Use this for initialization
    public void Start()
    {
        // Init is delayed by 0.1 s; ShowTutorial and SetTarget run it themselves if they are
        // called sooner, and hasInited stops a second run.
        Invoke(nameof(Init),0.1f);
        
    }

    /// <summary>
    /// Puts every step into its hidden state, with the animation object off, the highlight images
    /// off and without a target, and the extra objects off, so that only ShowTutorial turns them
    /// on.
    /// </summary>
    void Init()
    {
        if (hasInited)
        {
            return;
        }

        hasInited = true;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].anim.anim != null)
            {
                infos[i].anim.anim.gameObject.SetActive(false);
            }

            for (int j = 0; j < infos[i].shaderInfos.Count; j++)
            {
                if (infos[i].shaderInfos[j] != null)
                {
                    infos[i].shaderInfos[j].tutorialImg.gameObject.SetActive(false);
                    infos[i].shaderInfos[j].tutorialImg.SetTarget(null);
                }
            }
            
            for (int j = 0; j < infos[i].enableWhenActive.Count; j++)
            {
                infos[i].enableWhenActive[j].SetActive(false);
            }
        }
    }


    public void Update()
    {
        UpdateHand();
    }

    /// <summary>
    /// Matching is exact and case-sensitive: the fight ids are lower camel case, such as
    /// "lightPunch" and "blockAttack", and the menu ids are upper camel case. No id maps to
    /// PickUserName or PickHero, and any other id gives Length. The result is only used for the log
    /// line and analytics in ShowTutorial.
    /// </summary>
    public TutorialStepEnum GetTutorialStep(string tutorialId)
    {
        switch (tutorialId)
        {
            case "lightPunch":
                return TutorialStepEnum.LightPunch;
            case "lightKick":
                return TutorialStepEnum.LightKick;
            case "blockAttack":
                return TutorialStepEnum.Block;
            case "SelectChest":
                return TutorialStepEnum.SelectChest;
            case "StartChest":
                return TutorialStepEnum.StartChest;
            case "UnlockChest":
                return TutorialStepEnum.UnlockChest;
            case "GoToItems":
                return TutorialStepEnum.GoToItems;
            case "PickItem":
                return TutorialStepEnum.PickItem;
            case "EquipItem":
                return TutorialStepEnum.EquipItem;
            case "UpgradeItem":
                return TutorialStepEnum.UpgradeItem;
            case "GoToFightTab":
                return TutorialStepEnum.GoToFightTab;
            case "StartSecondFight":
                return TutorialStepEnum.StartSecondFight;
            case "specialAttack1":
                return TutorialStepEnum.SpecialAttack1;
            case "specialAttack2":
                return TutorialStepEnum.SpecialAttack2;
            case "rageAttack":
                return TutorialStepEnum.RageAttack;
            case "StartThirdFight":
                return TutorialStepEnum.StartThirdFight;
            case "Emoji":
                return TutorialStepEnum.Emoji;
            case "TutorialComplete":
                return TutorialStepEnum.TutorialComplete;
        }
        return TutorialStepEnum.Length;
    }

    /// <summary>
    /// Example: with a step already open, a call returns at once and its completedCallback is
    /// neither stored nor run. With no step open, an unknown id logs an error and runs the callback
    /// immediately. A known id that has already been shown, called without allowMultiShow, also
    /// runs the callback immediately and opens nothing.
    /// </summary>
    public void ShowTutorial(string tutorialId, Action completedCallback = null, bool allowMultiShow = false)
    {
        var tutorialStep = GetTutorialStep(tutorialId);
        Debug.Log("Show tutorial: " + tutorialStep);

        if (hasInited == false)
        {
            Init();
        }

        if (lastOpenedTutorial != string.Empty)
        {
            return;
        }

        // Stored before the lookup so the already-shown and not-found paths below can run it.
        callback = completedCallback;
        gameObject.SetActive(true);
        // Text from the previous step is cleared; SetDescription fills the fields for this one.
        for (int j = 0; j < availableTextFields.Count; j++)
        {
            availableTextFields[j].text = string.Empty;
        }


        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].id == tutorialId)
            {
                if (infos[i].hasShown == false || allowMultiShow)
                {
                    // Analytics are told only on a step's first display, not on repeats allowed by
                    // allowMultiShow.
                    if(infos[i].hasShown == false)
                    {
                        // Tell analytics that we have shown a new step, so that we can track in-game wins per step
                        GameAnalyticsManager.TutorialStep((int)tutorialStep);
                    }

                    for (int j = 0; j < infos[i].enableWhenActive.Count; j++)
                    {
                        infos[i].enableWhenActive[j].SetActive(true);
                    }


                    // The step is recorded as open only here, so if the event is missing, its
                    // objects are still switched on but no step counts as open.
                    if (OnShowPopup != null)
                    {
                        OnShowPopup.Invoke(infos[i]);

                        lastOpenedTutorial = infos[i].id;
                        lastOpenedTutorialId = i;
                    }
                    else
                    {
                        Debug.LogError("No callback has been linked to tutorial, unable to show " + tutorialId);
                    }

                    // Play specified sound when tutorial opens
                    if (!string.IsNullOrEmpty(infos[i].soundId))
                    {
                        SoundManager.PlaySingleFire(infos[i].soundId, infos[i].volume);
                    }
                
                    if(infos[i].pauseTime)
                    {
                        Time.timeScale = 0;
                    }

                    if (infos[i].anim.anim != null)
                    {
                        infos[i].anim.anim.gameObject.SetActive(true);
                        if(infos[i].anim.loopAnim)
                        {
                            infos[i].anim.anim.PlayLoop(infos[i].anim.animationsId);
                        }
                        else
                        {
                            infos[i].anim.anim.PlayAnim(infos[i].anim.animationsId);
                        }
                    }

                    // Each highlight is pointed at its configured rect, and PlaceHand runs for
                    // each in order. With several highlights, the last one decides whether the
                    // hand is visible, and the last one with placeHandInMiddle is the one it aims
                    // at.
                    for (int j = 0; j < infos[i].shaderInfos.Count; j++)
                    {
                        if (infos[i].shaderInfos[j] != null)
                        {
                            infos[i].shaderInfos[j].tutorialImg.gameObject.SetActive(true);
                            infos[i].shaderInfos[j].tutorialImg.SetTarget(infos[i].shaderInfos[j].target);
                            PlaceHand(infos[i].shaderInfos[j]);
                        }
                    }
                }
                else
                {
                    var shownCallback = callback;
                    callback = null;
                    shownCallback?.Invoke();
                }

                return;
            }
        }

        // No entry has this id: the open-step state is reset and the callback runs, so the
        // caller's flow continues.
        Debug.LogError("No tutorial for " + tutorialId);
        lastOpenedTutorial = string.Empty;
        lastOpenedTutorialId = -1;
        var tmpCallback = callback;
        callback = null;
        tmpCallback?.Invoke();
    }

    /// <summary>
    /// Points every highlight of the step at lastOpenedTutorialId to the given rect. When newParent
    /// is given, each image moves under it as the last sibling, so it draws above that parent's
    /// other children. PlaceHand then runs again. The whole body is gated on that index by
    /// IsInBound.
    /// </summary>
    public void SetTarget(int id, RectTransform transform, RectTransform newParent = null)
    {
        if(hasInited == false)
        {
            Init();
        }

        if (lastOpenedTutorialId.IsInBound(0, infos.Count - 1))
        {
            for (int i = 0; i < infos[lastOpenedTutorialId].shaderInfos.Count; i++)
            {
                if(infos[lastOpenedTutorialId].shaderInfos[i] != null)
                {
                    infos[lastOpenedTutorialId].shaderInfos[i].tutorialImg.gameObject.SetActive(true);
                    infos[lastOpenedTutorialId].shaderInfos[i].tutorialImg.SetTarget(transform);

                    if(newParent != null)
                    {
                        infos[lastOpenedTutorialId].shaderInfos[i].tutorialImg.transform.SetParent(newParent);
                        infos[lastOpenedTutorialId].shaderInfos[i].tutorialImg.transform.SetAsLastSibling();
                    }
                    PlaceHand(infos[lastOpenedTutorialId].shaderInfos[i]);
                }
            }
        }
    }
    /// <summary>
    /// With targetId -1, the text goes to the label that follows the hand, with literal backslash-n
    /// sequences turned into line breaks, and the follower is shown for non-empty text. Otherwise
    /// it goes unchanged into availableTextFields[targetId], and non-empty text shows TutorialBox.
    /// Empty text never hides anything already shown.
    /// </summary>
    public void SetDescription(string description, int targetId = -1)
    {
        if(targetId == -1)
        {

            if (hand.textFollowerText != null)
            {
                hand.textFollowerText.text = description.Replace("\\n", "\n");
                if (description.Length > 0)
                {

                    hand.textFollower.gameObject.SetActive(true);
                }
            }

            return;
        }
        
        if (targetId.IsInBound(0, availableTextFields.Count - 1))
        {
            if (description.Length > 0)
            {
                TutorialBox.SetActive(true);
            }
            availableTextFields[targetId].text = description;
        }
    }

    /// <summary>
    /// Activates the fade image if needed and passes the gradient, fadeDuration and isEnabled to
    /// the lerper; the character and tutorial box are shown or hidden straight away, not when the
    /// fade ends.
    /// </summary>
    public void ToggleFadeImage(bool isEnabled, float fadeDuration)
    {
        if(!fadeImageLerper.lerper.gameObject.activeSelf)
            fadeImageLerper.lerper.gameObject.SetActive(true);
        
        fadeImageLerper.lerper.LerpTo(fadeImageLerper.colors,fadeDuration, isEnabled);
        if(charTutorial!=null)
        {
            charTutorial.SetActive(isEnabled);
        }

        if (TutorialBox != null)
        {
            TutorialBox.SetActive(isEnabled);
        }

    }

    /// <summary>
    /// Shows the hand only if this highlight asks for it, then makes the highlight the hand's
    /// target and aims at once; otherwise the hand is hidden and currentTarget keeps its previous
    /// value.
    /// </summary>
    void PlaceHand(TutorialRectShaderInfo info)
    {
        if(hand.handAnim != null)
        {
            hand.handAnim.gameObject.SetActive(info.placeHandInMiddle);
            if(info.placeHandInMiddle)
            {
                hand.currentTarget = info.tutorialImg;
                UpdateHand();
            }
        }
    }

    /// <summary>
    /// Each frame while a target is set, this reads the highlight's screen-space Vector4 and picks
    /// a point from its components. It converts that point to a local position in the hand's parent
    /// rect and rotates the hand to point from the middle of the pair toward it. It then plays the
    /// matching click animation and lays out the text follower and character for the current step.
    /// </summary>
    public void UpdateHand()
    {
        if(hand.currentTarget != null && hand.handAnim != null)
        {
            var handTransform = hand.handAnim.transform as RectTransform;
            Vector2 outPos = Vector2.zero;
            var parentCanvas = handTransform.GetComponentInParent<Canvas>();
            Vector4 shaderPos = hand.currentTarget.GetScreenPos();
            //outside screen fixer
            float x = shaderPos.x > Screen.width - shaderPos.z ? 0 : 1;
            float y = shaderPos.y > Screen.height - shaderPos.w ? 0 : 1;
            // Example with Screen.width 1080: x 900 and z 300 give 900 > 780, so the factor is 0
            // and the screen x is shaderPos.x; x 200 and z 300 give factor 1, so it is
            // shaderPos.z. The y pair works the same against Screen.height.
            var screenPos = new Vector2(Mathf.Lerp(shaderPos.x, shaderPos.z, x), Mathf.Lerp(shaderPos.y, shaderPos.w, y));
            if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(handTransform.transform.parent as RectTransform, screenPos, parentCanvas == null ? null : parentCanvas.worldCamera, out outPos))
            {
                Debug.LogError("Something went wrong when getting the local position");
            }

            var midScreenPos = new Vector2(Mathf.Lerp(shaderPos.x, shaderPos.z, .5f), Mathf.Lerp(shaderPos.y, shaderPos.w, .5f));
            float angle = EldaniaExtensions.GetAngle(midScreenPos, screenPos);
            
            var rot = hand.handAnim.transform.localRotation.eulerAngles;
            // The two GetAngle results are summed and converted with Rad2Deg, then the fixed 185
            // is subtracted; only z of the existing local rotation changes.
            rot.z = ((angle + EldaniaExtensions.GetAngle(hand.forwardDirection.GetVector2Z())) * Mathf.Rad2Deg) - 185;
            hand.handAnim.transform.localRotation = Quaternion.Euler(rot);
            handTransform.anchoredPosition = outPos.GetVector3Z();

            // The factor is only ever 0 or 1, so 1 plays clickLeft and 0 plays clickRight.
            hand.handAnim.PlayLoop(x > 0.5f ? "clickLeft" : "clickRight");
            
            if (hand.textFollower != null)
            {
                var gameMain = CanvasController.GetPanel<UI_Game_Main>();

                // When BottomBar's itemGlow is enabled, UI_Game_Hero.tutorialId picks the follower
                // offset and the character's position and facing; a localScale x of -1 mirrors the
                // character horizontally. Steps not listed keep whatever layout was set last.
                if (BottomBar.ourInstance.itemGlow.enabled)
                {
                    if (UI_Game_Hero.tutorialId == TutorialStepEnum.PickItem)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-1000, -780, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }
            
                    if (UI_Game_Hero.tutorialId == TutorialStepEnum.EquipItem)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-800, -680, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(-350, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    }
            
                    if (UI_Game_Hero.tutorialId == TutorialStepEnum.UpgradeItem)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-870, -700, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }
            
                    if (UI_Game_Hero.tutorialId == TutorialStepEnum.GoToFightTab)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-900, -780, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    // Otherwise UI_Game_Main.tutorialStep, from 0 to 7, picks the layout the same
                    // way; other values leave it unchanged.
                    if (UI_Game_Main.tutorialStep == 0)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-1000, -980, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }
                    if (UI_Game_Main.tutorialStep == 1 || UI_Game_Main.tutorialStep == 2)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-890, -1070, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(-241, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    }

                    if (UI_Game_Main.tutorialStep == 3)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-890, -980, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(-241, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    }
                    if (UI_Game_Main.tutorialStep == 4 || UI_Game_Main.tutorialStep == 5)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-900, -980, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(345f, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }

                    if (UI_Game_Main.tutorialStep == 6)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-1000, -980.5f, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }

                    if (UI_Game_Main.tutorialStep == 7)
                    {
                        hand.textFollower.GetComponent<Follower>().offset = new Vector3(-1008.1f, -506.8f, 0);
                        charTutorial.GetComponent<RectTransform>().anchoredPosition = new Vector3(322, -748.5f, 0);
                        charTutorial.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                    }


                }
            }



        }
    }

    public void TestRotation()
    {
        var pos = new Vector2(0.5f, 0.5f);
        var angle = EldaniaExtensions.GetAngle(pos, new Vector2(1, 0));
        float rot = 180f - angle * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Does nothing unless a step is open. It hides the step's text, box, hand, animation,
    /// highlights and extra objects, and passes the step id to PlayFabHandler.SetDataFor under
    /// LAST_TUTORIAL. It then marks the entry shown and stops its sound before running the
    /// callback.
    /// </summary>
    public void TutorialClosed()
    {
        if (!string.IsNullOrEmpty(lastOpenedTutorial))
        {
            for (int i = 0; i < availableTextFields.Count; i++)
            {
                availableTextFields[i].text = string.Empty;
                TutorialBox.SetActive(false);
            }
            
            if (hand.handAnim != null)
            {
                hand.handAnim.gameObject.SetActive(false);
            }
            
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.LAST_TUTORIAL,
                lastOpenedTutorial, true, false);
            
            // From now on, ShowTutorial for this id runs its callback straight away unless
            // allowMultiShow is passed.
            infos[lastOpenedTutorialId].hasShown = true;

            if (infos[lastOpenedTutorialId].anim.anim != null)
            {
                infos[lastOpenedTutorialId].anim.anim.gameObject.SetActive(false);
            }

            for (int j = 0; j < infos[lastOpenedTutorialId].shaderInfos.Count; j++)
            {
                if (infos[lastOpenedTutorialId].shaderInfos[j] != null)
                {
                    infos[lastOpenedTutorialId].shaderInfos[j].tutorialImg.gameObject.SetActive(false);
                }
            }

            for (int j = 0; j < infos[lastOpenedTutorialId].enableWhenActive.Count; j++)
            {
                infos[lastOpenedTutorialId].enableWhenActive[j].SetActive(false);
            }

            if(infos[lastOpenedTutorialId].soundId != null)
            {
                SoundManager.StopSound(infos[lastOpenedTutorialId].soundId, -1);
            }


            var tmpCallback = callback;
            callback = null;

            // This object is deactivated and the open id cleared before the callback runs, so a
            // callback that opens the next step gets past ShowTutorial's open-step check and
            // reactivates the object.
            gameObject.SetActive(false);
            
            lastOpenedTutorial = string.Empty;
            tmpCallback?.Invoke();
        }
    }

    public void Save()
    {
    }


    public void Load()
    {
    }
}
