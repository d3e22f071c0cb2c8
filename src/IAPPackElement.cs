/*
 * One in-app purchase pack in the shop: store price, the gold and gems it gives, an optional sale
 * price, and a countdown to the end of a limited offer.
 */
using System;
using TMPro;
using UnityEngine;

public class IAPPackElement : MonoBehaviour
{
	public TextMeshProUGUI priceText;
	public TextMeshProUGUI goldText;
	public TextMeshProUGUI gemsText;
	public GameObject saleObject;
	public TextMeshProUGUI salePriceText;
	public TextMeshProUGUI countdownText;

	private DateTime countdownEnd = DateTime.MinValue;

	public void Setup(string price, string gold, string gems)
	{
		priceText.text = price;
		goldText.text = gold;
		gemsText.text = gems;
		saleObject.SetActive(false);
	}

	public void SetUpSale(string salePrice)
	{
		saleObject.SetActive(true);
		salePriceText.text = salePrice;
	}

	public void StartCountDown(DateTime end)
	{
		countdownEnd = end;
		UpdateCountdown();
	}

	void Update()
	{
		if (countdownEnd != DateTime.MinValue)
		{
			UpdateCountdown();
		}
	}

	private void UpdateCountdown()
	{
		TimeSpan left = countdownEnd - GameManager.Instance.GetServerTime();
		if (left < TimeSpan.Zero)
		{
			left = TimeSpan.Zero;
		}
		countdownText.text = ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
	}
}
