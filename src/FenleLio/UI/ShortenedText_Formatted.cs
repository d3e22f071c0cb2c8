/*
 * Marks a span of text by start index and length, with a list of Rects that starts empty; the
 * clickable variant adds a link string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace FenleLio.UI {
	public class TextAreaFormatted{
		public int start;
		public int length;
		
		public List<Rect> rects;
		
		public TextAreaFormatted(int start, int length){
			this.start = start;
			this.length = length;
			
			rects = new List<Rect>();
		}
	}

	public class TextAreaClickable : TextAreaFormatted {
		public string link;
		
		public TextAreaClickable(string link, int start, int length) : base(start, length){
			this.link = link;
		}
	}
}
