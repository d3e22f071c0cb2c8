/*
 * Test harness that spawns a copy of every hero from GameData, lays the copies out and plays each
 * animation id on all of them in turn. An immediate-mode GUI steps the weapon, helmet and other
 * item forward or back on all copies at once, and switches shown items between active and idle.
 * The per-type positions are shared between the GUI buttons and ChangeItems, which steps all three
 * types after each full animation cycle while a testing pass runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemTester : MonoBehaviour
{
	bool isTesting = false;
	bool testEveryComination = false;

	/// <summary>
	/// Per-type positions, each one past the equipped item, so it is the index UseNext equips next.
	/// </summary>
	int testingItem = 0;
	int testingItemHelmet = 0;
	int testingItemOther = 0;
	int testingItemWeapon = 0;

	bool setItemsToActive = false;

	public int rows = 2;

	List<Hero> createdHeroes = new List<Hero>();
	int lastPlayedId = -1;

	void Start()
	{
		List<Hero> heroes = GameData.GetInstance().allHeroes;
		for (int i = 0; i < heroes.Count; i++)
		{
			GameObject obj = Instantiate(heroes[i].gameObject);
			createdHeroes.Add(obj.GetComponent<Hero>());
		}
		PlaceHeroes();
	}


	void Update ()
	{
		// Advances only once the first copy's animation has stopped, so an empty hero list throws
		// here. Every copy then plays the same id, and the id wraps to 0 at GetMaxId, which is
		// also when a testing pass changes items.
		if(createdHeroes[0].anim.IsPlaying() == false)
		{
			for (int i = 0; i < createdHeroes.Count; i++)
				createdHeroes[i].anim.PlayAnim(lastPlayedId, 1.0f);
			lastPlayedId += 1;
			if(lastPlayedId >= createdHeroes[0].anim.GetMaxId())
			{
				if(isTesting == true)
					ChangeItems();
				lastPlayedId = 0;
			}

		}
	}

	void ChangeItems()
	{
		if(testEveryComination == true)
		{
		}
		else
		{
			// A testing pass stops changing items once the helmet position reaches the total item
			// count across all types; until then each copy is stripped and each type steps
			// forward.
			if(testingItemHelmet >= GameData.GetInstance().allItems.Count)
			{
				return;
			}
			else
			{

				for (int i = 0; i < createdHeroes.Count; i++)
					createdHeroes[i].RemoveAllItems();

				UseNext(ref testingItemHelmet, ItemTemplate.ItemType.Helmet);
				UseNext(ref testingItemWeapon, ItemTemplate.ItemType.Weapon);
				UseNext(ref testingItemOther, ItemTemplate.ItemType.Other);
				
			}
		}
	}

	void PlaceHeroes()
	{
		for (int i = 0; i < createdHeroes.Count; i+=1)
		{
			int row = i / 2;
			// Copies pair up in columns 7 units apart, even indexes below and odd above: index 3
			// is row 1, so it goes to (7, 5, 0).
			createdHeroes[i].transform.position = new Vector3(row * 7, i % 2 == 0 ? -5 : 5, 0.0f);
		}
	}

	/// <summary>
	/// Strips each item of the given type from every copy and destroys its object; removing a
	/// helmet also calls RemoveHair.
	/// </summary>
	void RemoveCurrent(ItemTemplate.ItemType typeToRemove)
	{
		for(int i=0; i<createdHeroes.Count; i++)
		{
			for(int j=0; j<createdHeroes[i].items.Count; j++)
			{
				if(createdHeroes[i].items[j].template.type == typeToRemove)
				{
					createdHeroes[i].items[j].Clear();
					Destroy(createdHeroes[i].items[j].gameObject);
					createdHeroes[i].items.RemoveAt(j);
					if(typeToRemove == ItemTemplate.ItemType.Helmet)
						createdHeroes[i].RemoveHair();
				}
			}
		}
	}

	public void UsePrevius(ref int at, ItemTemplate.ItemType checkFor)
	{
		RemoveCurrent(checkFor);
		int i = 0;
		// Stepping back equips the item at at - 1: after UseNext equipped index 2 (at 3), this
		// sets at to 2 and equips index 1. Reaching -1 wraps at to the type's item count and
		// equips the last one; reaching 0 matches nothing and leaves the slot empty.
		at--;
		if(at == -1)
		{
			at = 0;
			for(int t=0; t<GameData.GetInstance().allItems.Count; t++)
			{
				if(GameData.GetInstance().allItems[t].type == checkFor)
					at++;
			}
		}
		for(int j=0; j<GameData.GetInstance().allItems.Count; j++)
		{
			if(GameData.GetInstance().allItems[j].type == checkFor)
			{
				if(i == at - 1)
				{
					for(int t=0; t<createdHeroes.Count; t++)
					{
						createdHeroes[t].items.Add(Instantiate(GameData.GetInstance().allItems[j].itemObject).GetComponent<ItemObject>());
						createdHeroes[t].items[createdHeroes[t].items.Count-1].PlaceOnHero(createdHeroes[t]);
						if(setItemsToActive == true)
							createdHeroes[t].ActivateItems();
						else
							createdHeroes[t].IdleItems();
					}
					break;
				}
				i+=1;
			}
		}
	}

	public void UseNext(ref int at, ItemTemplate.ItemType checkFor)
	{
		RemoveCurrent(checkFor);
		int i = 0;
		bool found = false;
		for(int j=0; j<GameData.GetInstance().allItems.Count; j++)
		{
			if(GameData.GetInstance().allItems[j].type == checkFor)
			{
				if(i == at)
				{
					for(int t=0; t<createdHeroes.Count; t++)
					{
						createdHeroes[t].items.Add(Instantiate(GameData.GetInstance().allItems[j].itemObject).GetComponent<ItemObject>());
						createdHeroes[t].items[createdHeroes[t].items.Count-1].PlaceOnHero(createdHeroes[t]);
						if(setItemsToActive == true)
							createdHeroes[t].ActivateItems();
						else
							createdHeroes[t].IdleItems();
					}
					at += 1;
					found = true;
					break;
				}
				i+=1;
			}
		}
		// Past the last item of this type nothing is equipped and at returns to 0: with three
		// helmets and at 3 the slot stays empty and the next call equips index 0.
		if(found == false)
			at = 0;
		return;
	}
	
	public void OnGUI()
	{
		// While a testing pass runs only the abort button is drawn.
		if(isTesting)
		{
			if(GUILayout.Button("Abort testing")) isTesting = false;
			return;
		}
		
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Active"))
		{
			setItemsToActive = true;
			for(int i=0; i<createdHeroes.Count; i++)
				createdHeroes[i].ActivateItems();
		}
		if(GUILayout.Button("Pasive"))
		{
			setItemsToActive = false;
			for(int i=0; i<createdHeroes.Count; i++)
				createdHeroes[i].IdleItems();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button("<"))
				UsePrevius(ref testingItemWeapon, ItemTemplate.ItemType.Weapon);
			GUILayout.Label("Weapon" + testingItemWeapon);
			if(GUILayout.Button(">"))
				UseNext(ref testingItemWeapon, ItemTemplate.ItemType.Weapon);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button("<"))
				UsePrevius(ref testingItemHelmet, ItemTemplate.ItemType.Helmet);
			GUILayout.Label("Helmet" + testingItemHelmet);
			if(GUILayout.Button(">"))
				UseNext(ref testingItemHelmet, ItemTemplate.ItemType.Helmet);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			if(GUILayout.Button("<"))
				UsePrevius(ref testingItemOther, ItemTemplate.ItemType.Other);
			GUILayout.Label("Other" + testingItemOther);
			if(GUILayout.Button(">"))
				UseNext(ref testingItemOther, ItemTemplate.ItemType.Other);
		GUILayout.EndHorizontal();
	}
}
