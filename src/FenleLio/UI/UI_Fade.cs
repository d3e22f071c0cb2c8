/*
 * Drives an Image's alpha between 0 and maxFade over duration seconds, shaped by curve, and keeps
 * the Image disabled whenever it is fully transparent. Show and Hide stop any running fade and
 * start FadeIn from the current alpha, so reversing mid-fade continues from where it was. A
 * cancelled fade's callback never runs. ForceOn and ForceOff jump straight to the end states.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI{
    [RequireComponent(typeof(Image))]
    public class UI_Fade : MonoBehaviour {
        public bool isActive { get { return _isActive; } }
        [SerializeField] private float duration;
        [SerializeField] private AnimationCurve curve =  AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField, Range(0, 1)] private float maxFade = 0.75f;

        private Image image;
        private Color color;
        private bool _isActive;
        private bool isInit;

        public virtual void Awake(){
            Initialize();
        }

        /// <summary>
        /// Guarded by isInit so every entry point can call it; it caches the Image and starts it
        /// fully transparent and disabled.
        /// </summary>
        public virtual void Initialize(){
            if (isInit)
                return;
            isInit = true;
            image = GetComponent<Image>();
            color = image.color;
            color.a = 0;
            image.enabled = false;
        }

		public virtual void ForceOn()
		{
			Initialize();
            _isActive = true;
            StopAllCoroutines();
            color.a = maxFade;
			image.color = color;
            image.enabled = true;
        }

        public virtual void ForceOff(){
            Initialize();
            _isActive = false;
            StopAllCoroutines();
            color.a = 0;
            image.color = color;
            image.enabled = false;
        }

        public virtual void Show(Action onFadeComplete = null){
            _isActive = true;
            StopAllCoroutines();
            StartCoroutine(FadeIn(maxFade, onFadeComplete));
        }

        public virtual void Hide(Action onFadeComplete = null){
            _isActive = false;
            StopAllCoroutines();
            StartCoroutine(FadeIn(0, onFadeComplete));
        }

        IEnumerator FadeIn(float endFade, Action onComplete){
            Initialize();
            image.enabled = true;
            var startFade = color.a;
            var startTime = Time.time;
            var t = 0.0f;
            while(t < 1.0f){
                // A zero duration makes t equal 1 on the first pass, so the fade lands in a single
                // frame.
                t = duration == 0f ? 1 : (Time.time - startTime) / duration;
                color.a = Mathf.Lerp(startFade, endFade, curve.Evaluate(Mathf.Clamp01(t)));
                image.color = color;
                yield return null;
            }

            // Disabling at near-zero alpha keeps an invisible Image from being drawn or hit by
            // raycasts.
            if (endFade < .001f){
                image.enabled = false;
            }

            if(onComplete != null){
                onComplete();
            }
        }
    }
}
