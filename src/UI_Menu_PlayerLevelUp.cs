/*
 * Level-up popup that shows the player's previous and new level with their stats, then plays a
 * configured sequence of animation and particle steps. OnShowStarted fills in the texts, plays
 * hideAnimation and rewinds every step. OnShowComplete stops that animation and lets Update run
 * the sequence in list order, each step counting up its delay and then starting its animation and
 * particles. OnHideComplete fires onCompleteHide once.
 */
using System;
using System.Collections.Generic;
using FenleLio.TextLocalization;
using FenleLio.UI;
using TMPro;
using UnityEngine;
using Panels = FenleLio.UI.Panels;

public class UI_Menu_PlayerLevelUp : UI_PanelBase {
    /// <summary>
    /// START begins counting a step's delay at once; END first waits until the previous step's
    /// animation has stopped and its particles have died.
    /// </summary>
    public enum TriggerEvent {
        START,
        END,
    }

    [Serializable]
    public class AnimationInfo {
        public List<ParticleSystem> particles = new List<ParticleSystem>();
        public string animationName;
        public AnimationManager animManager;
        public TriggerEvent triggerEvent;
        public float delay;
        public bool enableOkButton;
        public bool loopAnim;
        /// <summary>
        /// Runtime state, reset on each show: seconds counted so far and whether the step has
        /// fired.
        /// </summary>
        [NonSerialized] public float tempDelay;
        [NonSerialized] public bool hasPlayed;
    }

    public class PanelSetup : PanelSetupBase {
        public string data;

        public PanelSetup(string data) {
            this.data = data;
        }
    }

    public string hideAnimation;
    public AnimationManager anim;
    public TextMeshProUGUI header;

    public List<AnimationInfo> anims = new List<AnimationInfo>();

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI newLevelText;
    public TextMeshProUGUI damageBonusValue;
    public TextMeshProUGUI defenceBonusValue;
    public TextMeshProUGUI hpBonusValue;

    public TextMeshProUGUI damageNewValue;
    public TextMeshProUGUI defenceNewValue;
    public TextMeshProUGUI hpNewValue;

    public Color normalColor = Color.white, plusValue = new Color(0.2f, 1f, 0.15f, 1f);

    public UI_Button okButton;

    public Action onCompleteHide;
    /// <summary>
    /// False until the show transition completes, so the sequence does not start while the panel is
    /// still animating in.
    /// </summary>
    private bool allowAnimations = false;

    public override void SetupPanel(PanelSetupBase panelData) {
        if (panelData as PanelSetup == null) {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }
    }

    public override void OnShowStarted() {
        header.text = "<b>" + Localizer.GetString("Menu_LevelUp_Congratulations", TextType.SwipeFighters) + "</b>";
        // Stats are read as a vector where x is HP, y is defence and z is damage, for the previous
        // level and the current one.
        var oldLevel = PlayFabHandler.instance.balancing.GetPlayerStats(GameData.GetInstance().playerData.level - 1);
        var newLevel = PlayFabHandler.instance.balancing.GetPlayerStats(GameData.GetInstance().playerData.level);

        damageBonusValue.text = (oldLevel.z.ToString("0")).ToBoldString();
        defenceBonusValue.text = (oldLevel.y.ToString("0")).ToBoldString();
        hpBonusValue.text = (oldLevel.x.ToString("0")).ToBoldString();
        damageNewValue.text = (newLevel.z.ToString("0")).ToBoldString();
        defenceNewValue.text = (newLevel.y.ToString("0")).ToBoldString();
        hpNewValue.text = (newLevel.x.ToString("0")).ToBoldString();

        levelText.text = (GameData.GetInstance().playerData.level - 1).ToString();
        newLevelText.text = GameData.GetInstance().playerData.level.ToString();

        anim.PlayAnim(hideAnimation);
        allowAnimations = false;

        // Every step is rewound: its timer and flag are cleared, its animation is set to frame 0,
        // and its particles are stopped and cleared. If any step enables the OK button, the button
        // starts non-interactive.
        for (int i = anims.Count - 1; i >= 0; --i) {
            anims[i].tempDelay = 0;
            anims[i].hasPlayed = false;

            if (anims[i].enableOkButton) {
                okButton.interactable = false;
            }

            if (anims[i].animManager != null && !string.IsNullOrEmpty(anims[i].animationName)) {
                anims[i].animManager.SetAnimationFrame(
                    anims[i].animManager.GetAnimId(anims[i].animationName), 0);
            }

            for (int k = 0; k < anims[i].particles.Count; ++k) {
                anims[i].particles[k].Stop();
                anims[i].particles[k].Clear();
            }
        }
    }

    public override void OnShowComplete() {
        allowAnimations = true;
        anim.Stop();
    }

    public override void OnHideStarted() {
    }

    /// <summary>
    /// The callback is copied and cleared before it is called, so it runs once and may register a
    /// new one.
    /// </summary>
    public override void OnHideComplete() {
        if (onCompleteHide != null) {
            Action  callback = onCompleteHide;

            onCompleteHide = null;
            callback();            
        }
    }

    /// <summary>
    /// Walks the steps that have not fired yet, in order. An END step whose previous step is still
    /// playing or still has live particles ends the loop for this frame, which also holds back
    /// every later step. Otherwise the step's timer grows by the frame time, and once it passes the
    /// delay the step fires: it plays its animation once or on loop and starts its particles.
    /// </summary>
    public void Update() {
        if (allowAnimations) {
            for (int i = 0; i < anims.Count; ++i) {
                if (anims[i].hasPlayed) {
                    continue;
                }

                if (anims[i].triggerEvent == TriggerEvent.END) {
                    bool animDone = false;
                    bool particlesDone = false;

                    if (anims[i - 1].animManager != null) {
                        if (!anims[i - 1].animManager.IsPlaying()) {
                            animDone = true;
                        }
                    }
                    else {
                        animDone = true;
                    }

                    if (anims[i - 1].particles.Count > 0) {
                        bool anyAlive = false;

                        for (int k = 0; k < anims[i - 1].particles.Count; ++k) {
                            if (anims[i - 1].particles[k].IsAlive()) {
                                anyAlive = true;
                                break;
                            }
                        }

                        if (!anyAlive) {
                            particlesDone = true;
                        }
                    }
                    else {
                        particlesDone = true;
                    }

                    if (!animDone || !particlesDone) {
                        break;
                    }
                }

                anims[i].tempDelay += Time.deltaTime;

                // The OK button becomes interactive as soon as its step starts counting, before
                // that step's delay has passed.
                if (anims[i].enableOkButton) {
                    okButton.interactable = true;
                }

                // With a delay of 0 the step fires on the first frame it counts, since any
                // positive frame time exceeds it.
                if (anims[i].tempDelay > anims[i].delay) {
                    anims[i].hasPlayed = true;

                    if (anims[i].animManager != null) {
                        if (anims[i].loopAnim) {
                            anims[i].animManager.PlayLoop(anims[i].animationName);
                        }
                        else {
                            anims[i].animManager.PlayAnim(anims[i].animationName);
                        }
                    }

                    for (int j = 0; j < anims[i].particles.Count; ++j) {
                        anims[i].particles[j].Play();
                    }
                }
            }
        }
    }

    public void ClickedClose() {
        CanvasController.ReturnToPreviousPanel();
    }
}
