/*
 * A panel that moves between an active and an inactive parent transform as it is shown or hidden,
 * optionally playing Animator states and sounds and calling virtual hooks for subclasses.
 * Initialize must run first, since ShowPanel and HidePanel reparent to the transforms it stores.
 * Animated transitions wait in WaitForAnimation until AnimationComplete is called. OpenPanel and
 * ClosePanel hand this panel's type and name to CanvasController.
 */
using System;
using System.Collections;
using FenleLio.Audio;
using UnityEngine;

namespace FenleLio.UI{
	public partial class UI_PanelBase : MonoBehaviour {
		public string showAnimationName = "Show";
		public string hideAnimationName = "Hide";
		public string showSoundName = "Menu_Open";
		public string hideSoundName = "Menu_Hide";
		public string panelInDone = "PanelInDone";

		public PanelType panelType = PanelType.Window;
		/// <summary>
		/// Built fresh on every read from panelType and the GameObject name.
		/// </summary>
		public Panels.PanelData panelData{ get{ return new Panels.PanelData(panelType, name);}}
		/// <summary>
		/// One-shot listener: HidePanel clears it before invoking it.
		/// </summary>
		public Action panelClosed;

		Transform activeParent, inactiveParent;
		Animator animator;
		bool animationComplete;
		bool isFading;

		public void Initialize(Transform activeParent, Transform inactiveParent){
			transform.SetParent(inactiveParent, false);
			this.activeParent = activeParent;
			this.inactiveParent = inactiveParent;
			animator = GetComponent<Animator>();
		}

		public virtual void OnShowStarted(){}
		public virtual void OnShowComplete(){}

		public virtual void OnHideStarted(){}
		public virtual void OnHideComplete(){}

		public virtual void SetupPanel(PanelSetupBase panelData){
            Debug.Log("??");
        }

		public void ShowPanel( Action onShowComplete = null, bool skipAnimation = false){
			isFading = false;
			transform.SetParent(activeParent);
			OnShowStarted();
			if (!string.IsNullOrEmpty(showSoundName))
				SoundManager.PlaySingleFire(showSoundName,0);
			if ( animator != null ){
				// Normalized time 1 starts the state at its end, so a skipped show appears in its
				// final pose at once.
				animator.Play(showAnimationName, 0, skipAnimation ? 1 : 0);
				animator.speed = 1;
				if ( !skipAnimation )
					StartCoroutine(WaitForAnimation(showAnimationName, ()=>{
						if ( onShowComplete != null ) onShowComplete();
						if (!string.IsNullOrEmpty(panelInDone))
							SoundManager.PlaySingleFire(panelInDone, 0);
					}));
				else{
					OnShowComplete();
					if (!string.IsNullOrEmpty(panelInDone))
						SoundManager.PlaySingleFire(panelInDone, 0);
					if ( onShowComplete != null ) onShowComplete();
				}
			}else{
				OnShowComplete();
				if (!string.IsNullOrEmpty(panelInDone))
					SoundManager.PlaySingleFire(panelInDone, 0);
				if ( onShowComplete != null ) onShowComplete();
			}
		}

		public void HidePanel(Action onHideComplete = null, bool skipAnimation = false){
			OnHideStarted();
			isFading = true;
			if ( animator != null ){
				if (!string.IsNullOrEmpty(hideSoundName))
					SoundManager.PlaySingleFire(hideSoundName,0);
				animator.Play(hideAnimationName, 0, skipAnimation ? 1 : 0);
				animator.speed = 1;
				// The hide always waits for AnimationComplete, even when skipAnimation jumps to
				// the end, and passes false so OnShowComplete does not run. A ShowPanel meanwhile
				// cancels it.
				StartCoroutine(WaitForAnimation(hideAnimationName, ()=>{
					if ( !isFading ) return;
					transform.SetParent(inactiveParent);
					OnHideComplete();
					isFading = false;
					if ( onHideComplete != null ) onHideComplete();
				}, false));
			}else{
				transform.SetParent(inactiveParent);
				OnHideComplete();
				isFading = false;
				if ( onHideComplete != null ) onHideComplete();
			}
			// panelClosed fires as soon as the hide starts, not after the animation, and is
			// cleared first so a handler that subscribes again is not called now.
			if ( panelClosed != null ){
				var currentCall = panelClosed;
				panelClosed = null;
				currentCall();
			}
		}

        IEnumerator WaitForAnimation(string animationName, Action onAnimationFinished, bool useShowComplete = true){
            // One flag serves both show and hide, and starting a new wait resets it. If
            // AnimationComplete is never called, the coroutine and its callbacks never finish.
            animationComplete = false;
            while(!animationComplete){
                yield return null;
            }
            if ( onAnimationFinished != null ) onAnimationFinished();
            if ( useShowComplete ) OnShowComplete();
        }

        public void AnimationComplete(){
            animationComplete = true;
        }

		////////////////////////////////             ----             ////////////////////////////////
		// HERE IS WHERE THE PANELS GET OPENED AND CLOSED, USING THE PANEL STACK MANAGER ( Panels.cs )//
		////////////////////////////////             ----             ////////////////////////////////
		public virtual void OpenPanel(Action onOpenened = null, bool forceOn = false, bool addCurrentPanelToStack = true){
			if(!forceOn){
			CanvasController.OpenPanel(panelData, onOpenened, addCurrentPanelToStack, false);
			}else{
				CanvasController.ForceOpenPanel(panelData, onOpenened, addCurrentPanelToStack);
		}
		}

		public virtual void ClosePanel(Action onClosedCallback = null, bool forceOff = false, bool addPanelToStack = false){
			if(!forceOff){
			CanvasController.ClosePanel(panelData, onClosedCallback, addPanelToStack, false);
			}else{
				CanvasController.ForceClosePanel(panelData, onClosedCallback, addPanelToStack, false);
		}	
		}
	}
}
