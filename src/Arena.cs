/*
 * One arena: its name (a localization id, also the ambience played in it), its icon, the trophies
 * that unlock it and the heroes it makes available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Arena
{
	public string ArenaName;
	public Sprite icon;
	public int unlockedAtTrophie;
	public List<Hero> unlocksHeroes = new List<Hero>();

	/// <summary>
	/// The arena list is read both as arenas and through an arena member; both mean this arena.
	/// </summary>
	public Arena arena
	{
		get { return this; }
	}
}
