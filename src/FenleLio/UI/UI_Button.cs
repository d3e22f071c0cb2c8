/*
 * A uGUI Button that plays a click sound and writes its label either through a TextLocalizer or
 * straight into a Text. While pressed, it shrinks its image and the extra scaleObj transforms.
 * Pointer down, and pointer enter while still held, call ScaleTo(0); pointer up, exit and deselect
 * call ScaleTo(1). ScaleTo keeps at most one UpdateSize coroutine in scaleRoutine and stops the
 * old one first. A release that arrives mid-shrink with the pointer inside sets autoScaleBack,
 * which lets the shrink finish and then chains the grow-back, so a quick tap still shows a visible
 * press.
 */
using System.Collections;
using System.Collections.Generic;
using FenleLio.Audio;
using FenleLio.TextLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI{
	public class UI_Button : Button {
		public Text textObject;
		public TextLocalizer textLocalizer;
		public Image content;
		public bool animateScaleOnPress = true;
		public float pressScale = .85f;
		public float pressDuration = .1f;
		public bool playClickSound = true;
		public string clickSoundName = "Menu_Click";
		public List<RectTransform> scaleObj = new List<RectTransform>();

		/// <summary>
		/// _localizerId and _nonLocalized record which SetText overload ran last; without a
		/// TextLocalizer, SetTextParams reads them to pick the format string.
		/// </summary>
		string _localizedText, _localizerId, _nonLocalized;
		/// <summary>
		/// isClicking is true between press and release, isInside tracks the pointer, and
		/// autoScaleBack defers the grow-back until the running shrink ends.
		/// </summary>
		bool isClicking, isInside, autoScaleBack;
		IEnumerator scaleRoutine;

		protected override void Awake(){
			base.Awake();
			GetTextObjects();
		}
		public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
            base.OnPointerClick(eventData);
            // play click sound if 
            if (playClickSound && clickSoundName.Length > 0 && interactable)
            {
                SoundManager.PlaySingleFire(clickSoundName,0f);
            }
        }
        protected override void OnEnable (){
			base.OnEnable();
			if (image != null ){
				image.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		/// <summary>
		/// Fields are filled only when exactly one child candidate exists, so a button with several
		/// Text children keeps whatever the inspector set, or null.
		/// </summary>
		public void GetTextObjects(){
			if ( textObject == null ){
				var textobj = GetComponentsInChildren<Text>();
				if ( textobj.Length == 1 ) textObject = textobj[0];
			}
			var textlocalobj = GetComponentsInChildren<TextLocalizer>();
			if ( textlocalobj.Length == 1 ) textLocalizer = textlocalobj[0];
		}

		public void SetText(string nonLocalized, params string[] formatParams){
			_localizerId = string.Empty;
			_nonLocalized = nonLocalized;
			if ( textLocalizer != null )
				textLocalizer.SetText(nonLocalized, formatParams);
			else
				textObject.text = nonLocalized;
		}

		public void SetText(string localizerId, TextType tt, params string[] formatParams){
			_localizerId = localizerId;
			_nonLocalized = string.Empty;
			if ( textLocalizer != null )
				textLocalizer.SetText(localizerId, tt, formatParams);
			else{
				// The looked-up string is kept in _localizedText so SetTextParams can later
				// reformat it with new parameters.
				_localizedText = Localizer.GetString(localizerId, tt, formatParams);
				textObject.text = string.Format(_localizedText, formatParams);		// Used when text isn't localized
			}
		}

		public void SetTextParams(params string[] formatParams){
			if ( textLocalizer != null )
				textLocalizer.SetTextParams(formatParams);
			else{
				if (_localizerId.Length > 0)
					textObject.text = string.Format(_localizedText, formatParams);	// Used when text is 'localized' as is only set to 'test' in inspector
				else
					textObject.text = string.Format(_nonLocalized, formatParams);	// used if SetText() was called instead
			}
		}

		public void SetBG(Sprite newBGSprite){
			var img = targetGraphic as Image;
			if ( img != null)
				img.sprite = newBGSprite;
			else
				Debug.LogError("Setting sprite on button bg with no Image component", this);
		}

		public void SetContent(Sprite newContent){
			if ( content != null )
				content.sprite = newContent;
			else
				Debug.LogError("Setting sprite on button content, no content exists", this);
		}

		/// <summary>
		/// normalizedSize 0 targets pressScale and 1 targets full size, so with pressScale .85,
		/// endSize = Lerp(.85, 1, 0) = .85. t is elapsed time over duration, and Mathf.Lerp clamps
		/// t, so the last frame lands on endSize even when t passes 1.
		/// </summary>
		IEnumerator UpdateSize(float normalizedSize, float duration){
			if ( image != null ){
				float startSize = image.transform.localScale.x;
				float endSize = Mathf.Lerp(pressScale, 1, normalizedSize);
				var start = Time.time;
				var t = 0.0f;
				var scaleInfo = new List<Vector2>();
				// Each entry pairs a scaleObj's current x scale with the target; a null slot gets
				// a zero placeholder so indices stay aligned with scaleObj.
				for ( int i = 0; i < scaleObj.Count; ++i ){
					if ( scaleObj[i] != null )
						scaleInfo.Add(new Vector2(scaleObj[i].localScale.x, Mathf.Lerp(pressScale, 1, normalizedSize)) );
					else
						scaleInfo.Add(Vector2.zero);
				}
				while (t < 1.0f){
					yield return null;
					t = (Time.time - start) / duration;
					var s = Mathf.Lerp(startSize, endSize, t);
					image.transform.localScale = new Vector3(s,s,1);
					for ( int i = 0; i < scaleObj.Count; ++i ){
						if ( scaleObj[i] != null )
							scaleObj[i].localScale = new Vector3(scaleInfo[i].Lerp(t), scaleInfo[i].Lerp(t), 1);
					}
				}
				image.transform.localScale = new Vector3(endSize,endSize,1);
				// Cleared before the chained ScaleTo(1) so that call finds no routine to stop.
				scaleRoutine = null;
				if ( autoScaleBack ){
					autoScaleBack = false;
					ScaleTo(1);	// back to normal
				}
			}else{
				// Without an image only the scaleObj list animates.
				float endSize = Mathf.Lerp(pressScale, 1, normalizedSize);
				var start = Time.time;
				var t = 0.0f;
				var scaleInfo = new List<Vector2>();
				for ( int i = 0; i < scaleObj.Count; ++i ){
					if ( scaleObj[i] != null )
						scaleInfo.Add(new Vector2(scaleObj[i].localScale.x, Mathf.Lerp(pressScale, 1, normalizedSize)) );
					else
						scaleInfo.Add(Vector2.zero);
				}
				while (t < 1.0f){
					yield return null;
					t = (Time.time - start) / duration;
					for ( int i = 0; i < scaleObj.Count; ++i ){
						if ( scaleObj[i] != null )
							scaleObj[i].localScale = new Vector3(scaleInfo[i].Lerp(t), scaleInfo[i].Lerp(t), 1);
					}
				}
				scaleRoutine = null;
				if ( autoScaleBack ){
					autoScaleBack = false;
					ScaleTo(1);	// back to normal
				}
			}
		}

		void ScaleTo(float scale){
			if ( scaleRoutine != null )
				StopCoroutine(scaleRoutine);

			scaleRoutine = UpdateSize(scale, pressDuration);
			StartCoroutine(scaleRoutine);
		}

		public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData) {
			base.OnDeselect(eventData);
			if ( !animateScaleOnPress )
				return;

			isClicking = false;
			// A release while the shrink is still running and the pointer is inside waits for
			// UpdateSize to finish instead of cutting the shrink short.
			autoScaleBack = scaleRoutine != null && isInside;
			if ( !autoScaleBack )
				ScaleTo(1);	// back to normal
		}

		public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerDown(eventData);
			// Disabled buttons never start a shrink, but release, exit and deselect still scale
			// back, so a button disabled mid-press returns to size.
			if ( !animateScaleOnPress || !interactable )
				return;
			isClicking = true;
			isInside = true;
			autoScaleBack = false;
			ScaleTo(0);
		}

		public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerUp(eventData);
			if ( !animateScaleOnPress )
				return;

			isClicking = false;
			autoScaleBack = scaleRoutine != null && isInside;
			if ( !autoScaleBack )
				ScaleTo(1);	// back to normal
		}

		public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerEnter(eventData);
			if ( !animateScaleOnPress || !interactable )
				return;
			isInside = true;
			autoScaleBack = false;
			// Re-entering while still held shrinks again after OnPointerExit grew it back.
			if ( isClicking )
				ScaleTo(0);
		}

		public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnPointerExit(eventData);
			if ( !animateScaleOnPress )
				return;
			isInside = false;
			if ( isClicking ){
				ScaleTo(1);	// back to normal
			}
		}
	}
}
