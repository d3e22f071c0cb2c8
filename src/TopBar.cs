/*
 * Top bar that registers itself as the static instance when enabled and plays its show or hide
 * animation.
 */
using UnityEngine;

public class TopBar : MonoBehaviour
{
	public static TopBar ourInstance;
	
	public AnimationManager anim;

	private void OnEnable()
	{
		ourInstance = this;
	}

	public void Show()
	{
		anim.PlayAnim("show");
	}

	public void Hide()
	{
		anim.PlayAnim("hide");
	}
}
