/*
 * Names every sound entry as strings in two forms. Flat arrays and a category dictionary serve
 * code that loops over names, and nested static classes hold one constant per name, each equal to
 * its own identifier, so code can refer to a name without a typo. Both forms list the same names,
 * so adding a sound means updating both. The nested class Resources copies the shape of the
 * top-level fields but holds no names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenleLio.Audio
{
	public static class AudioDataType
	{
		/// <summary>
		/// These names are matched against clipName when AudioDataBasicPlayer plays a track, so
		/// each must equal a clip entry's name exactly.
		/// </summary>
		public	static readonly string[] music				= new string[]	{"Music1", "CombatMusic", "CombatMusicIntro"};
		/// <summary>
		/// One ambience name per arena, in the same order as the Ambience class below.
		/// </summary>
		public	static readonly string[] ambience			= new string[]	{"ArenaId_Angkor", "ArenaId_EasterIsland", "ArenaId_GreatWall", "ArenaId_HiddenPalace", "ArenaId_Kremlin", "ArenaId_Rushmore", "ArenaId_Pyramids", "ArenaId_Stonehenge"};
		/// <summary>
		/// Each dictionary key followed by its members in dictionary order: "Menu", then its ten
		/// entries, then "CombatSounds", and so on. That makes 11 category names plus 77 sounds, 88
		/// entries in all.
		/// </summary>
		public	static readonly string[] audioCategories	= new string[]	{"Menu", "Menu_Click", "Menu_Open", "Menu_Hide", "PanelInDone", "SearchingForOponent", "CombatWin", "CombatLose", "SlideButton", "OpenChest", "OpenChestRepeat", "CombatSounds", "Death", "HitSmall", "HitBig", "Blocked", "JumpIn", "PunchLight", "KickLight", "KickHeavy", "Stunned", "VSSplit", "VSEnters", "CountDown2", "CountDown1", "CountDownGo", "Lose", "LoserGetUp", "CombatCombos", "ComboZ", "ComboW", "PreCombo", "ComboBamboo", "ComboBlackSticks", "ComboDaggers", "ComboSamuraiSword", "ComboBillySticks", "ComboRevolver", "ComboSwordShield", "ComboUzi", "HeroPaoPao", "GetHit", "Attack", "ComboAttack", "Win", "GetHitCombo", "HeroWidow", "GetHitWidow", "AttackWidow", "ComboAttackWidow", "WinWidow", "GetHitComboWidow", "HeroKiddo", "GetHitKiddo", "AttackKiddo", "ComboAttackKiddo", "WinKiddo", "GetHitComboKiddo", "HeroRanger", "GetHitRanger", "AttackRanger", "ComboAttackRanger", "WinRanger", "GetHitComboRanger", "HeroPhoenix", "GetHitPhoenix", "AttackPhoenix", "ComboAttackPhoenix", "WinPhoenix", "GetHitComboPhoenix", "HeroVampire", "GetHitVampire", "AttackVampire", "ComboAttackVampire", "WinVampire", "GetHitComboVampire", "HeroAlice", "GetHitAlice", "AttackAlice", "ComboAttackAlice", "WinAlice", "GetHitComboAlice", "HeroXena", "GetHitXena", "AttackXena", "ComboAttackXena", "WinXena", "GetHitComboXena"};
		/// <summary>
		/// Maps each category to its sound names, with keys in the same order as the category names
		/// in audioCategories.
		/// </summary>
		public	static readonly Dictionary<string, string[]> audio	= new Dictionary<string, string[]>()
																	{	
																		{"Menu", 				new string[]	{"Menu_Click", "Menu_Open", "Menu_Hide", "PanelInDone", "SearchingForOponent", "CombatWin", "CombatLose", "SlideButton", "OpenChest", "OpenChestRepeat"}}, 
																		{"CombatSounds", 		new string[]	{"Death", "HitSmall", "HitBig", "Blocked", "JumpIn", "PunchLight", "KickLight", "KickHeavy", "Stunned", "VSSplit", "VSEnters", "CountDown2", "CountDown1", "CountDownGo", "Lose", "LoserGetUp"}}, 
																		{"CombatCombos", 		new string[]	{"ComboZ", "ComboW", "PreCombo", "ComboBamboo", "ComboBlackSticks", "ComboDaggers", "ComboSamuraiSword", "ComboBillySticks", "ComboRevolver", "ComboSwordShield", "ComboUzi"}}, 
																		{"HeroPaoPao", 			new string[]	{"GetHit", "Attack", "ComboAttack", "Win", "GetHitCombo"}}, 
																		{"HeroWidow", 			new string[]	{"GetHitWidow", "AttackWidow", "ComboAttackWidow", "WinWidow", "GetHitComboWidow"}}, 
																		{"HeroKiddo", 			new string[]	{"GetHitKiddo", "AttackKiddo", "ComboAttackKiddo", "WinKiddo", "GetHitComboKiddo"}}, 
																		{"HeroRanger", 			new string[]	{"GetHitRanger", "AttackRanger", "ComboAttackRanger", "WinRanger", "GetHitComboRanger"}}, 
																		{"HeroPhoenix", 		new string[]	{"GetHitPhoenix", "AttackPhoenix", "ComboAttackPhoenix", "WinPhoenix", "GetHitComboPhoenix"}}, 
																		{"HeroVampire", 		new string[]	{"GetHitVampire", "AttackVampire", "ComboAttackVampire", "WinVampire", "GetHitComboVampire"}}, 
																		{"HeroAlice", 			new string[]	{"GetHitAlice", "AttackAlice", "ComboAttackAlice", "WinAlice", "GetHitComboAlice"}}, 
																		{"HeroXena", 			new string[]	{"GetHitXena", "AttackXena", "ComboAttackXena", "WinXena", "GetHitComboXena"}}, 
																	};


		/// <summary>
		/// Inside AudioDataType this nested class hides UnityEngine.Resources, so an unqualified
		/// Resources here means this class. All four of its collections are empty, so code that
		/// loops over them sees no names.
		/// </summary>
		public static class Resources
		{
			public	static readonly string[] music				= new string[0];
			public	static readonly string[] ambience			= new string[0];
			public	static readonly string[] audioCategories	= new string[0];
			public	static readonly Dictionary<string, string[]> audio = new Dictionary<string, string[]>();
		}
		/// <summary>
		/// One constant per arena, with values matching the ambience array.
		/// </summary>
		public static class Ambience
		{
			public const string ArenaId_Angkor = "ArenaId_Angkor";
			public const string ArenaId_EasterIsland = "ArenaId_EasterIsland";
			public const string ArenaId_GreatWall = "ArenaId_GreatWall";
			public const string ArenaId_HiddenPalace = "ArenaId_HiddenPalace";
			public const string ArenaId_Kremlin = "ArenaId_Kremlin";
			public const string ArenaId_Rushmore = "ArenaId_Rushmore";
			public const string ArenaId_Pyramids = "ArenaId_Pyramids";
			public const string ArenaId_Stonehenge = "ArenaId_Stonehenge";
		}
		/// <summary>
		/// Constants for the CombatCombos category, in the same order as its dictionary entry.
		/// </summary>
		public static class CombatCombos
		{
			public const string ComboZ = "ComboZ";
			public const string ComboW = "ComboW";
			public const string PreCombo = "PreCombo";
			public const string ComboBamboo = "ComboBamboo";
			public const string ComboBlackSticks = "ComboBlackSticks";
			public const string ComboDaggers = "ComboDaggers";
			public const string ComboSamuraiSword = "ComboSamuraiSword";
			public const string ComboBillySticks = "ComboBillySticks";
			public const string ComboRevolver = "ComboRevolver";
			public const string ComboSwordShield = "ComboSwordShield";
			public const string ComboUzi = "ComboUzi";
		}
		/// <summary>
		/// Constants for the CombatSounds category, which mixes hit, movement, intro and countdown
		/// sounds.
		/// </summary>
		public static class CombatSounds
		{
			public const string Death = "Death";
			public const string HitSmall = "HitSmall";
			public const string HitBig = "HitBig";
			public const string Blocked = "Blocked";
			public const string JumpIn = "JumpIn";
			public const string PunchLight = "PunchLight";
			public const string KickLight = "KickLight";
			public const string KickHeavy = "KickHeavy";
			public const string Stunned = "Stunned";
			public const string VSSplit = "VSSplit";
			public const string VSEnters = "VSEnters";
			public const string CountDown2 = "CountDown2";
			public const string CountDown1 = "CountDown1";
			public const string CountDownGo = "CountDownGo";
			public const string Lose = "Lose";
			public const string LoserGetUp = "LoserGetUp";
		}
		/// <summary>
		/// The hero classes below are sorted alphabetically, unlike the dictionary order, and each
		/// holds that hero's five reaction sounds with the hero name as a suffix.
		/// </summary>
		public static class HeroAlice
		{
			public const string GetHitAlice = "GetHitAlice";
			public const string AttackAlice = "AttackAlice";
			public const string ComboAttackAlice = "ComboAttackAlice";
			public const string WinAlice = "WinAlice";
			public const string GetHitComboAlice = "GetHitComboAlice";
		}
		public static class HeroKiddo
		{
			public const string GetHitKiddo = "GetHitKiddo";
			public const string AttackKiddo = "AttackKiddo";
			public const string ComboAttackKiddo = "ComboAttackKiddo";
			public const string WinKiddo = "WinKiddo";
			public const string GetHitComboKiddo = "GetHitComboKiddo";
		}
		/// <summary>
		/// This hero's names have no suffix, unlike the other heroes, so they read like generic
		/// names such as "Attack" and "Win".
		/// </summary>
		public static class HeroPaoPao
		{
			public const string GetHit = "GetHit";
			public const string Attack = "Attack";
			public const string ComboAttack = "ComboAttack";
			public const string Win = "Win";
			public const string GetHitCombo = "GetHitCombo";
		}
		public static class HeroPhoenix
		{
			public const string GetHitPhoenix = "GetHitPhoenix";
			public const string AttackPhoenix = "AttackPhoenix";
			public const string ComboAttackPhoenix = "ComboAttackPhoenix";
			public const string WinPhoenix = "WinPhoenix";
			public const string GetHitComboPhoenix = "GetHitComboPhoenix";
		}
		public static class HeroRanger
		{
			public const string GetHitRanger = "GetHitRanger";
			public const string AttackRanger = "AttackRanger";
			public const string ComboAttackRanger = "ComboAttackRanger";
			public const string WinRanger = "WinRanger";
			public const string GetHitComboRanger = "GetHitComboRanger";
		}
		public static class HeroVampire
		{
			public const string GetHitVampire = "GetHitVampire";
			public const string AttackVampire = "AttackVampire";
			public const string ComboAttackVampire = "ComboAttackVampire";
			public const string WinVampire = "WinVampire";
			public const string GetHitComboVampire = "GetHitComboVampire";
		}
		public static class HeroWidow
		{
			public const string GetHitWidow = "GetHitWidow";
			public const string AttackWidow = "AttackWidow";
			public const string ComboAttackWidow = "ComboAttackWidow";
			public const string WinWidow = "WinWidow";
			public const string GetHitComboWidow = "GetHitComboWidow";
		}
		public static class HeroXena
		{
			public const string GetHitXena = "GetHitXena";
			public const string AttackXena = "AttackXena";
			public const string ComboAttackXena = "ComboAttackXena";
			public const string WinXena = "WinXena";
			public const string GetHitComboXena = "GetHitComboXena";
		}
		/// <summary>
		/// Constants for the Menu category, which also holds the win and lose result sounds.
		/// </summary>
		public static class Menu
		{
			public const string Menu_Click = "Menu_Click";
			public const string Menu_Open = "Menu_Open";
			public const string Menu_Hide = "Menu_Hide";
			public const string PanelInDone = "PanelInDone";
			public const string SearchingForOponent = "SearchingForOponent";
			public const string CombatWin = "CombatWin";
			public const string CombatLose = "CombatLose";
			public const string SlideButton = "SlideButton";
			public const string OpenChest = "OpenChest";
			public const string OpenChestRepeat = "OpenChestRepeat";
		}
		/// <summary>
		/// Constants for the three names in the music array, which are matched against clipName
		/// when a track is played.
		/// </summary>
		public static class Music
		{
			public const string Music1 = "Music1";
			public const string CombatMusic = "CombatMusic";
			public const string CombatMusicIntro = "CombatMusicIntro";
		}
	}
}
