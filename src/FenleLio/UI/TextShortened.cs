/*
 * A Unity UI Text that cuts its content down to fit its rect and appends textEnd when it cuts. The
 * uncut string stays in _text, and base.text only ever receives the shortened result. It is
 * recomputed whenever text is set or the rect changes size. Rich-text tags are parsed into a TT
 * tree so characters come off the end of the visible text while open and close tags stay paired.
 * TextGenerator measures each candidate, and a linear search finds the longest one that fits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace FenleLio.UI{
	[ExecuteInEditMode]
	public class TextShortened : Text {
		/// <summary>
		/// The full text before cutting, kept so it can be shortened again after a resize.
		/// </summary>
		[TextArea]
		[SerializeField]
		string _text = string.Empty;
		[SerializeField]
		string textEnd = "...";
		
		public override string text{
			// Returns the shortened string on display, not _text.
			get{
				return base.text;
			}
			set{
				_text = value;
				
				base.text = GetTextShortened(this, this._text, textEnd);
			}
		}
		
		protected override void OnRectTransformDimensionsChange()
		{ 
		    base.OnRectTransformDimensionsChange();
			
			// Sets the stored full text again so the cut is redone for the new size.
			this.text = _text;
		}
		
		public static string GetTextShortened(Text textComp, string text, string endString){
			if(text.Length <= 0){
				return text;
			}
			TTList ttl = TTList.FromString(text);
			
			TextGenerator textGen = textComp.cachedTextGenerator;
			// Lays the text out in the rect's sizeDelta as the available area.
			TextGenerationSettings tgs = textComp.GetGenerationSettings(textComp.rectTransform.sizeDelta);
			
			// This is the tree written back out, so any <a and <u tags dropped while parsing are
			// missing even when the text already fits.
			string fullText = ttl.fullText;
			int fullTextLength = fullText.Length;
			
			if(TextFitsInArea(textGen, tgs, fullText)){
				return fullText;
			}
			
			// characterCountVisible still comes from the Populate call inside the check above. If
			// fullText is 40 characters and 30 are visible, the first guess removes 10.
			int charsToRemove = fullTextLength - textGen.characterCountVisible;
			// If the guess fits with the end string appended, AddChars restores characters one at
			// a time. Otherwise RemoveChars takes more away.
			if(TextFitsInArea(textGen, tgs, ttl.GetTextMinusChars(charsToRemove) + endString)){
				return AddChars(textGen, tgs, ttl, charsToRemove, endString);
			}
			
			return RemoveChars(textGen, tgs, ttl, charsToRemove, endString, fullTextLength);
		}
		
		//		add one letter per try until it fits
		static string AddChars(TextGenerator textGen, TextGenerationSettings tgs, TTList ttl, int charsToRemove, string endString){
			// Tries one character fewer removed than the last fit. When that no longer fits, it
			// returns the previous count plus the end string. If 10 removed fits and 9 does not,
			// the result is the text minus 10 characters plus endString. Reaching zero returns the
			// full text with no end string.
			charsToRemove--;
			if(charsToRemove <= 0){
				string fullText = ttl.fullText;
				if(!TextFitsInArea(textGen, tgs, fullText)){
					Debug.LogError("????");
				}
				return fullText;
			}
			
			string textToCheck = ttl.GetTextMinusChars(charsToRemove);
			
			if(!TextFitsInArea(textGen, tgs, textToCheck + endString)){
				return ttl.GetTextMinusChars(charsToRemove+1) + endString;
			}
			
			if(textToCheck.Length <= 0){
				return string.Empty;
			}
			
			return AddChars(textGen, tgs, ttl, charsToRemove, endString);
		}
		
		static string RemoveChars(TextGenerator textGen, TextGenerationSettings tgs, TTList ttl, int charsToRemove, string endString, int fullTextLength){
			// Removes one more character per call until the text plus the end string fits.
			// fullTextLength includes tag characters, so the search ends with an empty result once
			// the count reaches that length.
			charsToRemove++;
			if(charsToRemove >= fullTextLength){
				return string.Empty;
			}
			
			string textToCheck = ttl.GetTextMinusChars(charsToRemove);
			if(TextFitsInArea(textGen, tgs, textToCheck + endString)){
				return textToCheck + endString;
			}
			return RemoveChars(textGen, tgs, ttl, charsToRemove, endString, fullTextLength);
		}
		
		protected static bool TextFitsInArea(TextGenerator textGen, TextGenerationSettings tgs, string text){
			// Populate changes textGen's state, and the caller at 183 depends on that. Text counts
			// as fitting when every character is visible.
			textGen.Populate(text, tgs);
			return text.Length == textGen.characterCountVisible;
		}
		
		#region TT
		public abstract class TT{
			public bool isString{
				get{
					return this.GetType() == typeof(TTString);
				}
			}
			
			public bool isTag{
				get{
					return this.GetType() == typeof(TTTag);
				}
			}
			
			public TTString asString{
				get{
					return (TTString)this;
				}
			}
			
			public TTTag asTag{
				get{
					return (TTTag)this;
				}
			}
			
			/// <summary>
			/// The full text is the same as removing zero characters.
			/// </summary>
			public virtual string fullText{
				get{
					return GetTextMinusChars(0);
				}
			}
			
			public virtual string GetTextMinusChars(int amountToRemove){
				int amountToRemoveRemaining = 0;
				return GetTextMinusChars(amountToRemove, out amountToRemoveRemaining);
			}
			
			public abstract string GetTextMinusChars(int amountToRemove, out int amountToRemoveRemaining);
		}
		
		public class TTString : TT{
			public string content;
			
			public TTString(string content){
				this.content = content;
			}
			
			/// <summary>
			/// Cuts from the end and reports what is still left to remove. For "Hello", removing 2
			/// gives "Hel" with 0 left, and removing 7 gives "" with 2 left.
			/// </summary>
			public override string GetTextMinusChars (int amountToRemove, out int amountToRemoveRemaining)
			{
				if(amountToRemove <= 0){
					amountToRemoveRemaining = 0;
					return content;
				}
				
				if(content.Length <= amountToRemove){
					amountToRemoveRemaining = amountToRemove - content.Length;
					return string.Empty;
				}
				
				amountToRemoveRemaining = 0;
				int lengthToUse = content.Length-amountToRemove;
				if(lengthToUse >= 1){
					return content.Substring(0, lengthToUse);
				}
				return string.Empty;
			}
		}
		
		public class TTTag : TT{
			public string startTag;
			public TTList content;
			public string endTag;
			
			
			public TTTag(string startTag){
				this.startTag = startTag;
				content = new TTList();
			}
			
			public override string GetTextMinusChars (int amountToRemove, out int amountToRemoveRemaining)
			{
				// Cuts from the tag's content first. If nothing is left, the tag strings are
				// dropped too, and their lengths count toward the amount removed. For <b>Hi</b>,
				// removing 5 leaves 3 after the content and -4 after the tags. Earlier siblings
				// treat -4 as nothing to remove.
				string retString = content.GetTextMinusChars(amountToRemove, out amountToRemove);
				if(retString.Length > 0){
					retString = startTag + retString + endTag;
				}
				else{
					amountToRemove -= startTag.Length + endTag.Length;
				}
				amountToRemoveRemaining = amountToRemove;
				return retString;
			}
		}
		
		public class TTList : TT{
			public List<TT> content;
			
			static TTList currentList;
			static TTList startList;
			
			public TTList(){
				content = new List<TT>();
			}
			
			public override string GetTextMinusChars (int amountToRemove, out int amountToRemoveRemaining)
			{
				string retString = string.Empty;
				// Walks the children right to left so cutting starts at the end. Each child's
				// leftover amount goes on to the child before it.
				for(int i = content.Count-1; i >= 0; i --){
					retString = content[i].GetTextMinusChars(amountToRemove, out amountToRemove) + retString;
				}
				amountToRemoveRemaining = amountToRemove;
				return retString;
			}
			
			/// <summary>
			/// Splits the input into tags and plain text runs. Because the groups are captured,
			/// Split returns the matches themselves, with empty strings between neighbouring
			/// matches.
			/// </summary>
			static System.Text.RegularExpressions.Regex _regex = new System.Text.RegularExpressions.Regex(@"(<.[^>]*?>)|([^<>]+)", System.Text.RegularExpressions.RegexOptions.Singleline);
			static List<TTList> stack = new List<TTList>();
			public static TTList FromString(string s){
				// currentList, startList and stack are static and shared, so they are reset on
				// each call.
				stack = new List<TTList>();
				
				currentList = new TTList();
				
				startList = currentList;
				
				string[] split = _regex.Split(s);
				for(int i = 0; i < split.Length; i++){
					
					// Empty pieces are skipped, and so are any starting with <a, <u, </a or </u,
					// which drops those tags from the tree.
					if(split[i].Length <= 0 || 
						split[i].StartsWith("<a") ||
						split[i].StartsWith("<u") ||
						split[i].StartsWith("</a") ||
						split[i].StartsWith("</u")
					){
						continue;
					}
					
					if(split[i].StartsWith("</")){
						// A closing tag moves back up to the parent list and attaches itself to
						// that list's last child, which should be the matching open tag.
						currentList = stack[stack.Count-1];
						stack.RemoveAt(stack.Count-1);
						
						if(currentList.content[currentList.content.Count-1].isTag){
							TTTag lastTag = currentList.content[currentList.content.Count-1].asTag;
							lastTag.endTag = split[i];
						}
						else{
							Debug.LogError("Formatting error!!");
						}
					}
					else if(split[i].StartsWith("<")){
						// An opening tag becomes a TTTag node. The current list is pushed on the
						// stack, and following pieces are added inside the tag.
						TTTag tag = new TTTag(split[i]);
						currentList.content.Add(tag);
						stack.Add(currentList);
						currentList = tag.content;
					}
					else{
						TTString str = new TTString(split[i]);
						currentList.content.Add(str);
					}
				}
				
				return startList;
			}
		}
		#endregion
	}
}
