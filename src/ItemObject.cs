/*
 * The model of an item worn by a hero. PlaceOnHero hangs it on the hero's child named attachTo
 * (or on the hero itself) and hides the hero's hair when the item covers it. SwitchToActive shows
 * the fighting or the idle look and puts its renderers above the hero by the hero's depth bonus;
 * StartRotating spins it until it is switched or cleared.
 */
using UnityEngine;

public class ItemObject : MonoBehaviour
{
	public ItemTemplate template;
	public string attachTo;
	public bool hidesHair;
	public GameObject activeLook;
	public GameObject idleLook;
	public int sortingOrder;
	public float rotationSpeed = 90f;

	private bool rotating;

	public void PlaceOnHero(Hero hero)
	{
		Transform bone = string.IsNullOrEmpty(attachTo) ? null : hero.transform.Find(attachTo);
		transform.SetParent(bone != null ? bone : hero.transform, false);
		if (hidesHair)
		{
			hero.RemoveHair();
		}
	}

	public void SwitchToActive(bool active, int depthBonus)
	{
		rotating = false;
		activeLook.SetActive(active);
		idleLook.SetActive(!active);
		foreach (Renderer part in GetComponentsInChildren<Renderer>(true))
		{
			part.sortingOrder = sortingOrder + depthBonus;
		}
	}

	public void StartRotating()
	{
		rotating = true;
	}

	public void Clear()
	{
		rotating = false;
		transform.SetParent(null);
	}

	private void Update()
	{
		if (rotating)
		{
			transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
		}
	}
}
