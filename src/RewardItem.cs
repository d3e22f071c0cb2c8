/*
 * Reward icon widget that shows a hero, an item stack, or gold or experience, then flies from its
 * current anchored position to a target while shrinking from scale 1.5 to 1. Update runs the
 * delayed move, fires the colour, material and shine effects and the callback on arrival, and
 * separately grows an optional progress bar, turning the component off once both are done. Show
 * sets the overlay colour and shine duration that the arrival effects use.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class RewardItem : MonoBehaviour
{
	private readonly float finalScale = 1f;

	/// <summary>
	/// Starts at 1 while maxDuration is 0, so before AnimateTo the move branch is skipped and
	/// Update switches the component off unless a bar fill is pending.
	/// </summary>
	private float currentDuration = 1f;

	public TextMeshProUGUI amount;

	public Image itemBackground;

	public Image itemBackgroundInside;

	public List<Sprite> backgroundRarity = new List<Sprite>();

	public Image itemIcon;

	public Image glow;

	public Sprite gold;

	public Sprite xp;

	public TextMeshProUGUI xpText;

	public RectTransform Transform;

	private Action currentCallback;

	private Vector2 startPos;

	private Vector2 targetPos;

	private float maxDuration;

	public RectTransform progressbar;

	private float progressStart;

	private float progressEnd = 245f;

	public Sprite greenProgressbar;

	public Sprite blueProgressbar;

	public GameObject upgradeArrow;

	private bool triggerEffect;

	private float moveScale = 0.3f;

	private float delayTime;

	public GameObject newTag;

	private Color overLayColor;

	public ColorLerper lerper;

	public MaterialLerper matLerper;

	public Image shine;

	public List<Sprite> flashRarity = new List<Sprite>();

	public List<Color> iconColorRarity = new List<Color>();

	public GameObject sparks;

	public GameObject sparksRare;

	public Sprite heroGlow;

	public GameObject flash;

	/// <summary>
	/// Length of the shine sweep after arrival; Show adds 0.15 to it for each non-common item.
	/// </summary>
	private float shineTime = 0.43f;

	public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public void AddNewTag()
	{
		newTag.SetActive(true);
	}

	/// <summary>
	/// Fractions are scaled by 244 into bar widths, e.g. old 0.5 and new 0.75 set a width of 122
	/// and a target of 183, which Update reaches at 65 per second in under a second.
	/// </summary>
	public void AnimateItemProgress(float oldAmount, float newAmount, bool isFull, bool isItem)
	{
		if (isItem && progressbar != null)
		{
			newAmount *= 244f;
			progressEnd = newAmount;
			progressbar.gameObject.SetActive(true);
			progressbar.SetWidth(oldAmount * 244f);
		}
		// The fill start and the full-state visuals are set only when the bar, the green sprite
		// and the arrow all exist.
		if (progressbar == null || greenProgressbar == null || upgradeArrow == null)
		{
			return;
		}
		if (isFull)
		{
			progressStart = oldAmount * 244f;
			progressbar.gameObject.GetComponent<Image>().sprite = greenProgressbar;
			upgradeArrow.SetActive(true);
		}
		else
		{
			progressStart = oldAmount * 244f;
		}
	}

	public void AnimateTo(Vector2 targetPos, float duration, Action callback, float delay = 0f, bool showEffect = true)
	{
		triggerEffect = showEffect;
		delayTime = delay;
		startPos = Transform.anchoredPosition;
		this.targetPos = targetPos;
		maxDuration = duration;
		currentDuration = 0f;
		gameObject.SetActive(true);
		// Scale jumps to 1.5 here, and Update eases it back to 1 along the same curve as the
		// position.
		Transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		currentCallback = callback;
		enabled = true;
	}

	public void Show(Hero hero)
	{
		itemIcon.sprite = hero.icon;
		glow.sprite = heroGlow;
		glow.enabled = false;
		amount.text = "<b>" + FenleLio.TextLocalization.Localizer.GetString(hero.name, FenleLio.TextLocalization.TextType.SwipeFighters) + "</b>";
		xpText.gameObject.SetActive(false);
	}

	public void Show(ItemTemplate item, int stack)
	{
		itemIcon.sprite = item.image;
		glow.enabled = item.DropRate == ItemTemplate.ItemDropRate.Legendary;
		amount.text = "<b>+" + stack + "</b>";
		itemBackgroundInside.gameObject.SetActive(false);
		xpText.gameObject.SetActive(false);
		sparks.gameObject.SetActive(item.DropRate == ItemTemplate.ItemDropRate.Legendary);
		sparksRare.gameObject.SetActive(item.DropRate == ItemTemplate.ItemDropRate.Rare);
		if (item.DropRate != ItemTemplate.ItemDropRate.Common)
		{
			shineTime += 0.15f;
		}
		// Rarity lists are indexed by the numeric DropRate, and each lookup is bounds- and
		// null-checked, so a shorter list just leaves the default visuals.
		if (itemBackground != null && backgroundRarity.Count > (int)item.DropRate && backgroundRarity[(int)item.DropRate] != null)
		{
			itemBackground.sprite = backgroundRarity[(int)item.DropRate];
		}
		if (flash != null && flashRarity.Count > (int)item.DropRate && flashRarity[(int)item.DropRate] != null)
		{
			flash.GetComponent<Image>().material.SetTexture("_MainTex", flashRarity[(int)item.DropRate].texture);
			flash.GetComponent<Image>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
			flash.GetComponent<Image>().sprite = flashRarity[(int)item.DropRate];
		}
		if (iconColorRarity != null && iconColorRarity.Count > (int)item.DropRate)
		{
			overLayColor = iconColorRarity[(int)item.DropRate];
		}
		shine.material.SetColor("_Color", overLayColor);
	}

	public void Show(int stack, bool isGold = true)
	{
		if (isGold)
		{
			itemIcon.sprite = gold;
		}
		else
		{
			itemIcon.sprite = xp;
		}
		glow.enabled = false;
		amount.text = "<b>+ " + stack + "</b>";
		xpText.gameObject.SetActive(!isGold);
		itemBackgroundInside.gameObject.SetActive(true);
		// Gold uses a yellow tint and experience a green one, both drawn on the first flash
		// sprite.
		if (flash != null && flashRarity.Count > 0 && iconColorRarity.Count > 0 && shine != null)
		{
			Color color = (isGold ? new Color(1f, 0.8f, 0f, 1f) : new Color(0.1f, 1f, 0.1f, 1f));
			flash.GetComponent<Image>().material.SetTexture("_MainTex", flashRarity[0].texture);
			flash.GetComponent<Image>().material.SetColor("_Color", color);
			flash.GetComponent<Image>().sprite = flashRarity[0];
			overLayColor = color;
			shine.material.SetColor("_Color", color);
		}
	}

	private void Start()
	{
		if (matLerper != null)
		{
			matLerper.LerpTo(0f, 0f, 0.03f);
		}
	}

	private void Update()
	{
		if (delayTime > 0f)
		{
			delayTime -= Time.deltaTime;
			return;
		}
		if (currentDuration < maxDuration)
		{
			currentDuration += Time.deltaTime;
			// On the frame that passes maxDuration the item snaps exactly to the target and to
			// scale 1, so uneven frame times never leave it short.
			if (currentDuration > maxDuration)
			{
				Transform.anchoredPosition = targetPos;
				Transform.localScale = new Vector3(finalScale, finalScale, finalScale);
				if (triggerEffect)
				{
					if (lerper != null)
					{
						lerper.LerpTo(overLayColor, new Color(overLayColor.r, overLayColor.g, overLayColor.b, 0f), 0.333f);
					}
					if (matLerper != null)
					{
						matLerper.LerpTo(1f, 0f, 0.4f);
					}
					if (shine.GetComponent<MaterialLerper>() != null)
					{
						shine.GetComponent<MaterialLerper>().LerpTo(0f, 2f, shineTime);
					}
				}
				// The callback is cleared before it is invoked, so it runs once, and a callback
				// that starts a new AnimateTo keeps its new callback.
				Action action = currentCallback;
				currentCallback = null;
				if (action != null)
				{
					action();
				}
			}
			else
			{
				Transform.anchoredPosition = Vector2.Lerp(startPos, targetPos, curve.Evaluate(currentDuration / maxDuration));
				Transform.localScale = Vector2.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, curve.Evaluate(currentDuration / maxDuration));
			}
		}
		// The bar grows 65 width units per second until it reaches progressEnd; the delay branch
		// above returns first, so the fill also waits out the delay.
		if (progressbar != null && progressStart < progressEnd)
		{
			progressStart += Time.deltaTime * 65f;
			progressbar.SetWidth(progressStart);
		}
		else if (currentDuration > maxDuration)
		{
			enabled = false;
		}
	}
}
