/*
 * Holds the local player's profile and lazily mirrors it from the key-value user data that
 * PlayFabHandler.instance exposes. Most properties follow one pattern: a backing field starts at a
 * sentinel (-1, DateTime.MinValue or null), the first read fetches a string with GetDataFor,
 * parses it and caches it, and the setter updates the cache and writes the new value back with
 * SetDataFor. Heroes, equipment and chests are stored as comma-separated or JSON strings and are
 * rebuilt into objects from GameData on load. The selected hero is kept as an index into
 * GameData's allHeroes but is persisted as that hero's Id. GetSelectedHero and the selectedHero
 * setter call each other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System;

using FenleLio;
using FenleLio.Loading;
using FenleLio.Management;
using FenleLio.Singletons;

/// <summary>
/// Plain serializable data class rather than a MonoBehaviour, so it relies on the PlayFabHandler,
/// GameData and manager singletons for storage, templates and server time.
/// </summary>
public class PlayerData {
    
    /// <summary>
    /// Persisted through Unity PlayerPrefs under "PlayerName", not through PlayFab user data like
    /// the other fields.
    /// </summary>
    [NonSerialized]
    private string _playerName;
    private DateTime accountCreated;
    /// <summary>
    /// -1 is the "not loaded yet" marker used by the currency, trophy and experience getters; any
    /// other value is returned straight from this cache.
    /// </summary>
    private int _trophies = -1;
    private int _exp = -1;
    [NonSerialized]
    public int lastLevel = -1;
	private int _softCurrency = -1;
	private int _hardCurrency = -1;
	
	/// <summary>
	/// Tri-state flag: -1 not loaded, 1 liked, 0 not liked.
	/// </summary>
	private int _hasLikedFB = -1;
	
	public int RewardChestsOpened;

	[NonSerialized]
	private List<Hero> _boughtHeroes;
	private int _selectedHero = -1;
	
    [NonSerialized]
    public List<ItemTemplate> ownedItems = new List<ItemTemplate>();
    [NonSerialized]
    private List<HeroEquipment> _equipedItems;

    public string playerName {
        get {
            // An empty cached name is re-read from PlayerPrefs on every access until a non-empty
            // name is stored.
            if (string.IsNullOrEmpty(_playerName)) {
                _playerName = PlayerPrefs.GetString("PlayerName", string.Empty);
            }
            return _playerName;
        }
        set {
            _playerName = value;
            PlayerPrefs.SetString("PlayerName", _playerName) ;
        }
    }
    public DateTime AccountCreatedTime
    {
        get { return accountCreated; }
        set { accountCreated = value; }
    }

	#region Trophies
    public int trophies {
		get {
            if (_trophies != -1) {
                return _trophies;
            }

			// A missing or unparsable value falls back to 1500 trophies and caches it.
			string trophyString = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.THROPIES);
			
			if (string.IsNullOrEmpty(trophyString)) {
				_trophies = 1500;
                return _trophies;
			}

			if (!int.TryParse(trophyString, out _trophies)) {
                _trophies = 1500;
			}

			
			return _trophies;
		} set {
            // Sends the change relative to the cached value rather than the new total. For
            // example, cached 1500 set to 1530 sends 30. If the remote write reports failure, the
            // cache is reset to -1 so the next read fetches the server value again.
            int diff = value - _trophies;
            _trophies = value;
            PlayFabHandler.instance.SetDataForTrophies(diff, (bool success) => {
                if (!success) _trophies = -1;
            });
        }
	}
	#endregion
	#region EXP
	public int exp {
		get {
            if (_exp != -1) {
                return _exp;
            }

			string expString = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.XP);
			
			// Missing or unparsable experience counts as 0, so a new player starts at the first
			// level.
			if (string.IsNullOrEmpty(expString)) {
				_exp = 0;
                return _exp;
			}

			if (!int.TryParse(expString, out _exp)) {
                _exp = 0;
			}

			return _exp;
		} set {
            _exp = value;
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.XP, value.ToString(), true);	
		}
	}

	/// <summary>
	/// Counts how many cumulative thresholds the current experience reaches. With thresholds
	/// [0,100,300] and exp 150, the loop passes 0 and 100 and stops at 300, giving level 2. With
	/// exp 500 it reaches the list length 3 and breaks, so the result ranges from 0 to the table's
	/// Count. It returns -1 while the balancing table is missing or empty.
	/// </summary>
	public int level {
		get {
			if (PlayFabHandler.instance.balancing.cumulativeXpNeeded == null) {
				return -1;
			}

			if (PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count <= 0) {
				return -1;
			}

			int currExp = exp;
			int level =  0;
			
			while (currExp >= PlayFabHandler.instance.balancing.cumulativeXpNeeded[level]) {
				level++;
				if (PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count <= level) {
					break;
				}
			}

			// Only the first computed level is captured, so lastLevel keeps a reference value that
			// later level reads can be compared against.
			if (lastLevel < 0) {
				lastLevel = level;
			}
			
			return level;
		}
	}
	#endregion
	#region Gold
	public int softCurrency {
		get {
            if (_softCurrency != -1) {
                return _softCurrency;
            }

			string moneyString = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.GOLD);
			
			if (string.IsNullOrEmpty(moneyString)) {
				_softCurrency = 0;
                return _softCurrency;
			}

			if (!int.TryParse(moneyString, out _softCurrency)) {
				_softCurrency = 0;
			}
			return _softCurrency;
		} set {
			_softCurrency = value;
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.GOLD, value.ToString(), true);
		}
	}
	#endregion
	#region Gems
	public int hardCurrency {
		get {
            if (_hardCurrency != -1) {
                return _hardCurrency;
            }

			string moneyString = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.GEMS);
			
			if (string.IsNullOrEmpty(moneyString)) {
                _hardCurrency = 0;
                return _hardCurrency;
			}

		    if (!int.TryParse(moneyString, out _hardCurrency)) {
                _hardCurrency = 0;
			}

			return _hardCurrency;
		} set {
			_hardCurrency = value;
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.GEMS, value.ToString(), true) ;
		}
	}
	#endregion

	public bool hasLikedFB {
		get {
			if ( _hasLikedFB != -1) {
				return _hasLikedFB == 1;
			}

			string hasLikedString = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.HAS_LIKED_FACEBOOK);
			// A missing or unparsable value is treated as liked and cached as 1.
			if (!int.TryParse(hasLikedString, out _hasLikedFB)){
				_hasLikedFB = 1;
				return true;
			}
			
			return _hasLikedFB == 1;
		}
		
		set {
			_hasLikedFB = value ? 1 : 0;
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.HAS_LIKED_FACEBOOK, _hasLikedFB.ToString(), true);
		}
	}
	/// <summary>
	/// Index of currently Selected hero
	/// </summary>
	/// <value>The selected hero.</value>
	public int selectedHero {
		// The first read takes the stored hero Id and resolves it through SetSelected(string),
		// which assigns through the setter. If no hero in allHeroes has that Id, the index stays
		// -1.
		get {
            if (_selectedHero != -1) {
                return _selectedHero;
            }
            
            string selectedHeroId = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.SELECTED_HERO);
			SetSelected(selectedHeroId);
			return _selectedHero;
		} set {
            // Stores the index first, because GetSelectedHero reads it to resolve the Hero. It
            // then persists that hero's Id, or an empty string when no hero resolves.
            // GetSelectedHero may assign selectedHero again, for example resetting it to 0, which
            // re-enters this setter.
            _selectedHero = value;

            string heroId = string.Empty;
            Hero hero = GetSelectedHero();
            if (hero != null) {
                heroId = hero.Id;
            }
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.SELECTED_HERO, heroId, true);
		}
	}
	public List<Hero> boughtHeroes {
		get {
			// Parses the stored comma-separated Id list once and skips empty entries. Whatever
			// GetHero returns for each Id is added unchanged.
			if (_boughtHeroes == null)
			{
				_boughtHeroes = new List<Hero>();

				string boughtHeroId = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.OWNED_HEROES);
				
				if (!string.IsNullOrEmpty(boughtHeroId)) {
					string[] heroes = boughtHeroId.Split(',');
					for (int i = 0; i < heroes.Length; i++) {
                        if (!string.IsNullOrEmpty(heroes[i])) {
						    _boughtHeroes.Add(GameData.GetInstance().GetHero(heroes[i]));
                        }
					}
				}

			}

			return _boughtHeroes;
		} set {
            Debug.LogError("Testing");
		}
	}
	
	/// <summary>
	/// The stored format is groups of four fields: a hero name followed by three item Ids, with an
	/// empty field for an empty slot. For example "Ninja,sword,,ring" yields one entry with two
	/// items. The inner indexing assumes every group is complete, which is the layout SaveEquipment
	/// writes.
	/// </summary>
	public List<HeroEquipment> equipedItems {
		get {
			if (_equipedItems == null)
			{
				_equipedItems = new List<HeroEquipment>();

				string items = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.EQUIPMENT);
				
				if (!string.IsNullOrEmpty(items)) {
					string[] itms = items.Split(',');
					for (int i = 0; i < itms.Length; i += 4) {
                        if (!string.IsNullOrEmpty(itms[i])) {
                            HeroEquipment newEquiping = new HeroEquipment();
                            string heroName = itms[i];
                            
                            newEquiping.heroName = heroName;
                            for (int j = 0; j < 3; j++) {
                                if (!string.IsNullOrEmpty(itms[i + 1 + j])) {
                                    newEquiping.equipedItems.Add(GameData.GetInstance().GetItem(itms[i + 1 + j]));
                                }
                            }
                            _equipedItems.Add(newEquiping);
                        }
					}
				}
			}
			return _equipedItems;
		}
	}

    /// <summary>
    /// -1 means not loaded; the cached boost value shared with the currentAdBoost accessors.
    /// </summary>
    private int lastAdBost = -1;
    public int currentAdBoost {
        get {
            // Once the boost end time is earlier than server time, the boost reads as 0. The first
            // time this happens, 0 is written through the setter, which stores "0,<time>" in
            // AD_BOOST.
            if (currentAdBoostTime < SingletonCreate<GameManager>.Instance.GetServerTime()) {
                if (lastAdBost != 0) {
                    currentAdBoost = 0;
                }
                lastAdBost = 0;
                return lastAdBost;
            }

            if (lastAdBost != -1) {
                return lastAdBost;
            }

            string boostData = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.AD_BOOST);
            if (string.IsNullOrEmpty(boostData)) {
                return -1;
            }
            string[] diffData = boostData.Split(',');
            // AD_BOOST holds "value,binaryTime"; this reads the first field. On a parse failure
            // TryParse leaves lastAdBost at 0, and 0 is returned.
            if (int.TryParse(diffData[0], out lastAdBost)) {
                return lastAdBost;
            }
            return lastAdBost;
        } set {
            lastAdBost = value;

            // Both fields share one key, so the setter reads currentAdBoostTime to rebuild the
            // full pair before saving.
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.AD_BOOST, value + "," + currentAdBoostTime.ToBinary(), true);
        }
    }

    private DateTime lastAdBoostTime = DateTime.MinValue;
    public DateTime currentAdBoostTime {
        get {
            // DateTime.MinValue doubles as "not loaded" and "no boost". With no stored data the
            // getter returns MinValue, which is always earlier than server time, so currentAdBoost
            // reads as 0.
            if (lastAdBoostTime != DateTime.MinValue) {
                return lastAdBoostTime;
            }

            string boostData = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.AD_BOOST);
            if (string.IsNullOrEmpty(boostData)) {
                return DateTime.MinValue;
            }
            long diffTime;
            string[] diffData = boostData.Split(',');
            // The second field is a DateTime.ToBinary value; without it the time reads as MinValue
            // and is not cached.
            if (diffData.Length > 1 && long.TryParse(diffData[1], out diffTime)) {
                lastAdBoostTime = DateTime.FromBinary(diffTime);
                return lastAdBoostTime;
            } 
            return DateTime.MinValue;
        } set {
            lastAdBoostTime = value;
             
            // Rebuilds the pair from currentAdBoost. Its getter compares against the time just
            // cached here.
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.AD_BOOST, currentAdBoost + "," + value.ToBinary(), true);
        }
    }

    private BackendBalancing.DailyFight fightInfo = new BackendBalancing.DailyFight();
    public BackendBalancing.DailyFight currentfightInfo {
        get {
            // year == 0 marks an unloaded record; FromJsonOverwrite fills the existing object's
            // fields in place.
            if (fightInfo.year != 0) {
                return fightInfo;
            }
            JsonUtility.FromJsonOverwrite(PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.DAILY_FIGHTS), fightInfo);
            return fightInfo;
        } set {
            fightInfo = value;
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.DAILY_FIGHTS, JsonUtility.ToJson(fightInfo), true);
        }
    }

    public BackendBalancing.DailyChallenge dailyChallenge {
        get {
            // Read and deserialized on every access with no cache; returns the type's default when
            // nothing is stored.
            string json = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.DAILY_CHALLENGE);
            if (!string.IsNullOrEmpty(json)) {
                return JsonUtility.FromJson<BackendBalancing.DailyChallenge>(json);
            }
            return default(BackendBalancing.DailyChallenge);
        } set {
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.DAILY_CHALLENGE, JsonUtility.ToJson(value), true);
        }
    }

    public ItemSchedule itemSchedule {
        get {
            // Also uncached. When nothing is stored, it builds a fresh schedule from the shop, and
            // this getter does not save that schedule.
            string json = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.ITEM_SCHEDULE);
            if (!string.IsNullOrEmpty(json)) {
                return JsonUtility.FromJson<ItemSchedule>(json);
            }
            return ItemSchedule.GetScheduleForItemsInShop();
        } set {
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.ITEM_SCHEDULE, JsonUtility.ToJson(value), true);   
        }
    }

    public int SuggestedLevel;
    #region Data Functions
    /// <summary>
    /// Appends one entry per info record and copies level and stack count onto ownedItems[i]. The
    /// index i matches the entry just added only when ownedItems was empty before the call.
    /// </summary>
    public void SetOwnedItems(List<PlayFabHandler.ItemBaseInfo> itemInfo) {
        for (int i = 0; i < itemInfo.Count; i++) {
	        var item = GameData.GetInstance().GetItem(itemInfo[i].id);
            ownedItems.Add(item);
            ownedItems[i].level = itemInfo[i].level;
	        ownedItems[i].stackCount = itemInfo[i].stackCount;
        }
    }
    /// <summary>
    /// Resets the chest slots to four empty entries before parsing. The free chest time is set only
    /// when its binary string parses.
    /// </summary>
    public void LoadChests(string chestInfo, string freeChestBinarytime) {
        var chestManager = SingletonCreate<ChestManager>.Instance;
        
        long freeTime;
        if (long.TryParse(freeChestBinarytime, out freeTime)) {
            chestManager.FreeChest.ReadyToOpenTime = DateTime.FromBinary(freeTime);
        }

        chestManager.Chests = new ChestContainer[4];
        if (!string.IsNullOrEmpty(chestInfo)) {
            try {
                // Tries the JSON ChestContainerList format first; a null result, a null list or
                // any exception falls back to the comma-separated legacy parser.
                var container = Newtonsoft.Json.JsonConvert.DeserializeObject<ChestContainerList>(chestInfo);
                if (container == null || container.Chests == null) {
                    ConvertOldChests(chestInfo);
                } else {
                    SwipeUtilities.Chests.FillChestArray(out SingletonCreate<ChestManager>.Instance.Chests, container.Chests, 4);
                }
            } catch (Exception) {
                ConvertOldChests(chestInfo);
            }
        }
    }
    /// <summary>
    /// The legacy format is triples of type, level and binary time. Triples whose type does not
    /// parse are skipped. A bad level becomes -1, and a bad time becomes DateTime.FromBinary(-1).
    /// The result is saved at once in JSON, so later loads take the JSON path.
    /// </summary>
    private void ConvertOldChests(string chestInfo) {
        var chestStrings = chestInfo.Split(',');
        var chestList = new List<ChestContainer>();
        for (int i = 0; i < chestStrings.Length; i += 3) {
            int oldChestType;
            if (!int.TryParse(chestStrings[i], out oldChestType)) {
                oldChestType = -1;
            }
            if (oldChestType != -1) {
                int lvl;
                if (!int.TryParse(chestStrings[i + 1], out lvl)) {
                    lvl = -1;
                }
                long time;
                if (!long.TryParse(chestStrings[i + 2], out time)) {
                    time = -1;
                }
                chestList.Add(new ChestContainer() { ChestType = ConvertOldType(oldChestType), ChestLevel = lvl, ReadyToOpenTime = DateTime.FromBinary(time), IsNew = false });
            }
        }
        SwipeUtilities.Chests.FillChestArray(out SingletonCreate<ChestManager>.Instance.Chests, chestList, 4);
        SaveChests();
    }

    /// <summary>
    /// Maps legacy numeric chest types to the enum. Value 3 and anything unknown fall to the
    /// default with an error log and become GoldDaily.
    /// </summary>
    private static ChestType ConvertOldType(int chestType) {
        switch (chestType) {
            case 0:
                return ChestType.Bronze;
            case 1:
                return ChestType.Silver;
            case 2:
                return ChestType.GoldDaily;
            case 4:
                return ChestType.Magic;
            case 5:
                return ChestType.SuperMagic;
            default:
                Debug.LogError("Failed to convert old chest type (" + chestType + " to new, going with default " + ChestType.GoldDaily);
                return ChestType.GoldDaily;
        }
    }

    /// <summary>
    /// Writes three keys together: the chest slots as JSON, the free chest ready time as a ToBinary
    /// number, and PseudoRandom's chest reward counts as JSON.
    /// </summary>
    public void SaveChests() {
        var container = new ChestContainerList() { Chests = SingletonCreate<ChestManager>.Instance.Chests.ToList() };
        var serializedContainer = Newtonsoft.Json.JsonConvert.SerializeObject(container);

        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.CHESTS, serializedContainer, true);

        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.FREE_CHEST, SingletonCreate<ChestManager>.Instance.FreeChest.ReadyToOpenTime.ToBinary().ToString(), true);

        var chestCountSerializer = Newtonsoft.Json.JsonConvert.SerializeObject(PseudoRandom.ChestRewardCount);
        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.CHESTCOUNTS, chestCountSerializer, true);
    }

    
    #endregion
    /// <summary>
    /// Strips null slots before storing. The entry is appended without checking for an existing one
    /// for the same hero, so GetSelectedHeroEquipment returns the first match. The whole list is
    /// then saved.
    /// </summary>
    public void AddEquipment(HeroEquipment equipment) {
        while (equipment.equipedItems.Contains(null)) {
            equipment.equipedItems.Remove(null);
        }

        equipedItems.Add(equipment);
        SaveEquipment();
    }
	/// <summary>
	/// Inverse of the equipedItems parser. Entries without a hero name are skipped. Each hero
	/// always gets exactly three item fields, padded with empty fields, and items past the third
	/// are not written. For example, hero "A" with one item "x" becomes "A,x,,".
	/// </summary>
	public void SaveEquipment() {
		
		string saveString = string.Empty;
		for (int i = 0; i < equipedItems.Count; i++) {
			var he = equipedItems[i];
		    if (string.IsNullOrEmpty(he.heroName)) {
		        continue;
		    }
		    
		    if (saveString.Length != 0) {
                saveString += ",";   
		    }

            saveString += he.heroName;

		    for (int j = 0; j < 3; j++) {
				if (j < he.equipedItems.Count) {
					saveString += "," + he.equipedItems[j].Id;
				} else {
					saveString += ",";
				}
			}
		}
        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.EQUIPMENT, saveString, true);
	}

	public void ClearEquipment() {
		string heroString = string.Empty;

		// Clears the cached list in place, then overwrites the stored value with an empty string.
		equipedItems.Clear();

        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.EQUIPMENT, heroString, true);
	}
	
	public Hero GetSelectedHero() {
        // During the first tutorial fight, or with no selection, the in-game scene uses a hero
        // from the first arena's unlock list, preferring the Id "JackieChan" and otherwise picking
        // at random. In other scenes it falls through to the owned-hero logic.
        if (IsInFirstTutorialFight || selectedHero == -1) {
            if (FenleLio.Singletons.SingletonScene<SceneManagerBase>.Instance.sceneName == SceneName.InGameScene) {
                var arenaHeroes = GameData.GetInstance().allArenas[0].unlocksHeroes;
                var hero = arenaHeroes.Find((h) => { return h.Id == "JackieChan"; });
                if (hero != null) {
                    return hero;
                }
                return arenaHeroes.GetRandom();

            }
            
        }
	    if (boughtHeroes.Count == 0) {
            Debug.LogError("No heroes are owned");
	        return null;
	    }
        // An out-of-range index is reset to 0 through the setter, which persists it and calls back
        // into this method. That nested call sees index 0, which is in range.
        if (!selectedHero.IsInBound(0, GameData.GetInstance().allHeroes.Count - 1)) {
			selectedHero = 0;
		}
		for (int i = 0; i < boughtHeroes.Count; i++) {
			// Compares by Id because the selection indexes allHeroes, while the owned list holds
			// the objects returned by GetHero.
			if (boughtHeroes[i].Id == GameData.GetInstance().allHeroes[selectedHero].Id) {
				return boughtHeroes[i];
			}
		}

		//Selected time was not bought. Find an bought one and use that.

		for (int i = 0; i < GameData.GetInstance().allHeroes.Count; i++) {
			// Falls back to the first owned hero and moves the selection to its index in
			// allHeroes, which also persists the new choice.
			if (GameData.GetInstance().allHeroes[i].Id == boughtHeroes[0].Id) {
				selectedHero = i;
				return boughtHeroes[0];
			}
		}

		Debug.LogError("Selected hero has not been bought");
		return null;
	}

	/// <summary>
	/// Returns the stored entry for the selected hero after removing its null slots in place.
	/// Otherwise it returns a new empty HeroEquipment that is not in equipedItems and is not saved
	/// until passed to AddEquipment.
	/// </summary>
	public HeroEquipment GetSelectedHeroEquipment() {
	    if (selectedHero < 0) {
	        return null;
	    }
        if (equipedItems.Count == 0) {
            return new HeroEquipment {heroName = GameData.GetInstance().allHeroes[selectedHero].Id, equipedItems = new List<ItemTemplate>()};
        }
		
		for (int i = 0; i < equipedItems.Count; i++) {
            if (equipedItems[i].heroName == GameData.GetInstance().allHeroes[selectedHero].Id && equipedItems.Count > i) {
			    while (equipedItems[i].equipedItems.Contains(null)) {
			        equipedItems[i].equipedItems.Remove(null);
			    }
				return equipedItems[i];
			}
		}

        return new HeroEquipment {heroName = GameData.GetInstance().allHeroes[selectedHero].Id, equipedItems = new List<ItemTemplate>()};
	}
    
	/// <summary>
	/// Matches by reference. With no match, the selection is left unchanged.
	/// </summary>
	public void SetSelected(Hero template) {
		for (int i = 0; i < GameData.GetInstance().allHeroes.Count; i++) {
			if (GameData.GetInstance().allHeroes[i] == template) {
				selectedHero = i;
				break;
			}
		}
	}

	/// <summary>
	/// Matches by Id. With no match, the selection is left unchanged.
	/// </summary>
	public void SetSelected(string templateId) {
		for (int i = 0; i < GameData.GetInstance().allHeroes.Count; i++) {
            if (GameData.GetInstance().allHeroes[i].Id == templateId) {
				selectedHero = i;
				break;
			}
		}
	}

	public bool IsInFirstTutorialFight;
	public bool IsShowingTutorial;

	public void ClearItems() {
		ownedItems.Clear();
		PlayFabHandler.instance.SaveInventory();
	}

	/// <summary>
	/// Adds the amount to every entry with a matching Id. Without a match, a clone of the template
	/// made with Object.Instantiate is stored, so stack changes apply to the clone and not the
	/// template passed in. The inventory is saved in either case.
	/// </summary>
	public void AddItem(ItemTemplate originalTemplate, int amount) {
		var foundMatch = false;
		for (int i = 0; i < ownedItems.Count; i++) {
			if (ownedItems[i].Id == originalTemplate.Id)
			{
				ownedItems[i].stackCount += amount;
				foundMatch = true;
			}
		}
		if (!foundMatch) {
		    ownedItems.Add(UnityEngine.Object.Instantiate(originalTemplate));
			ownedItems[ownedItems.Count - 1].stackCount = amount;
		}
		PlayFabHandler.instance.SaveInventory();
	}
	/// <summary>
	/// Only the first matching entry loses stackCost and gains a level. The inventory is saved even
	/// when nothing matched.
	/// </summary>
	public void LevelUpItem(ItemTemplate originalTemplate, int stackCost)
	{
		for (int i = 0; i < ownedItems.Count; i++) {
	        if (ownedItems[i].Id == originalTemplate.Id) {
	            ownedItems[i].stackCount -= stackCost;
                ownedItems[i].level++;
				break;
			}
		}
		PlayFabHandler.instance.SaveInventory();
	}
	
	/// <summary>
	/// The id is a position in GameData's playerData.ownedItems, not an item Id, and it reads that
	/// instance rather than this one.
	/// </summary>
	public static ItemTemplate GetItem(int id) {
		return GameData.GetInstance().playerData.ownedItems[id];
	}
	
	public bool OwnsItem(ItemTemplate template) {
	    // Uses Unity's object truth test, so a null or destroyed template counts as not owned.
	    if (template) {
		    for (int i = 0; i < ownedItems.Count; i++) {
			    if (ownedItems[i].Id == template.Id) {
					return true;
				}
			}
		}
		return false;
	}

	public void AddHero(Hero hero) {
        // When _boughtHeroes is still null, this starts from an empty list. The boughtHeroes
        // getter then skips loading the stored Ids.
        if (_boughtHeroes == null) {
            _boughtHeroes = new List<Hero>();
        }
        
        _boughtHeroes.AddAbsent(hero, false);
        // The first owned hero becomes the selection automatically.
        if (_boughtHeroes.Count == 1) {
            for (int i = 0; i < GameData.GetInstance().allHeroes.Count; i++) {
                if (hero.Id == GameData.GetInstance().allHeroes[i].Id) {
                    selectedHero = i;
                    break;
                }
            }
        }
		
        // Rewrites the whole Id list as comma-separated text, the format the boughtHeroes getter
        // parses. Nothing is written while PlayFabHandler reports a fake connection.
        string heroString = string.Empty;
        for (int i = 0; i < _boughtHeroes.Count; i++) {
            if (i != 0) {
                heroString += ",";
            }
            heroString += _boughtHeroes[i].Id;
        }
	    if (!PlayFabHandler.instance.isFakeConnected) {	
            PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.OWNED_HEROES, heroString, true);
	    }
		
	}
	
	/// <summary>
	/// Besides the owned list, also blanks the stored hero progression. Both writes are skipped
	/// under a fake connection.
	/// </summary>
	public void ClearHeroes() {
        if (_boughtHeroes != null) {
            _boughtHeroes.Clear();
        }
	    if (!PlayFabHandler.instance.isFakeConnected) {	
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.OWNED_HEROES, string.Empty, true);
	    }
		
	    if (!PlayFabHandler.instance.isFakeConnected) {
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.HERO_PROGRESSION, string.Empty, true);
		}	
	}

	public int GetHighestClaimedStar(Hero hero) {
		return PlayFabHandler.instance.balancing.GetHighestClaimedStar(hero.Id);
	}
	
	/// <summary>
	/// Static, so it checks GameData's playerData instance rather than the object it might be
	/// called from.
	/// </summary>
	public static bool IfOwnsItemType(ItemTemplate.ItemType type) {
        for (int i = 0; i < GameData.GetInstance().playerData.ownedItems.Count; i++) {
	        if (GameData.GetInstance().playerData.ownedItems[i].type == type) {
	            return true;
	        }
	    }
		return false;
	}
	
	public int DaysPlayed() {
		TimeSpan time = SingletonCreate<GameManager>.Instance.GetServerTime() - AccountCreatedTime;
        // The cast truncates to whole days; 2.9 days since account creation returns 2.
        int days = (int)(time.TotalDays);
		return days;
	}
}
