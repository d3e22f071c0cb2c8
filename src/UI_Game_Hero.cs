/*
 * Runs the hero screen: a grid of hero cards, three item grids (weapons, helmets, others) and the
 * equipment slots of the selected hero, with lerpers sliding between a hero view and an item view.
 * Awake takes pooled cards and tiles once, and each show or data change rebinds them to current
 * data through LoadHeros and LoadItems, so the pooled lists must stay in step with GameData's hero
 * and item lists. Hero clicks select a hero or offer a purchase, and clicks on owned items open
 * the item menu, whose callbacks rewrite equipment and reload. Static fields carry the opening
 * view and the tutorial step across shows, and a progression section turns won battles into a
 * claimable chest.
 */
using System.Collections.Generic;
using TMPro;
using FenleLio.TextLocalization;
using UnityEngine;
using FenleLio.UI;
using UnityEngine.UI;
using FenleLio.Management;
using System;

public class UI_Game_Hero : UI_PanelBase
{
	/// <summary>
	/// Read on every show to choose the opening view; OnShowStarted copies it into isShowingItems,
	/// which later code then toggles on its own.
	/// </summary>
	public static bool showItems = false;
	/// <summary>
	/// Looked up on every access through BottomBar's instance, so every use is null-checked; the
	/// same object is handed to the item menu during tutorial steps.
	/// </summary>
	public Tutorial tutorial
	{
		get
		{
			return BottomBar.ourInstance.heroTutorial;
		}
	}
	public float transitionDuration = 0.3f;
	public GameObject bottomBar;
	public GameObject topBar;
	public Image heroPortrait;
	public Transform pooledObjects;
	public GameObject itemTemplate;

	public HeroTemplate heroTemplate;
	public PositionLerper heroPositioner;
	public ScrollRect heroScroller;
	public GridLayoutGroup heroGrid;

	public List<PositionLerper> overscrollers = new List<PositionLerper>();
	public List<GameObject> hightlightEquipped = new List<GameObject>();
	public GameObject SetHeaderGlow;
	public PositionLerper itemPositioner;
	public ScrollRect itemScroller;
	public GridLayoutGroup itemGrid;
	public ItemSelectedButton itemSelectedButton;

	public PositionLerper scrollerHeaderPositoner;
	public RectLerper scrollerHeader;

	public PositionLerper goldFramePositoner;
	public RectLerper goldFrameHeader;

	public RectLerper overscoller;
	public RectTransform weaponsParent;
	public RectTransform othersParent;
	public RectTransform helmetsParent;
	public DropTarget heroSlot;

	public List<DropTarget> EquippmentSlots = new List<DropTarget>();
	public List<Item> EquippmentItems = new List<Item>();

	public List<Image> frameSlots = new List<Image>();
	public List<Image> frameOverlaySlots = new List<Image>();

	public List<Image> completionStars = new List<Image>();

	public Color CanBuyHeroColor = new Color(0.75f, 0.75f, 0.75f, 1.00f);

	public TextMeshProUGUI headerText;
	public TextMeshProUGUI strengthAmount;
	public TextMeshProUGUI defenceAmount;
	public TextMeshProUGUI hpAmount;

	public UI_TextBox popupTextBox;

	/// <summary>
	/// True while the item view is shown. ShowItems sets it, BackFromItemSelect clears it, and
	/// Update only pins the overscroll while it is true.
	/// </summary>
	private bool isShowingItems = false;

	/// <summary>
	/// These three lists are filled in GetList order by CreateItems, and LoadItems rebinds them by
	/// index, so each must hold exactly one tile per catalog item of its type.
	/// </summary>
	private List<Item> itemsWeapon = new List<Item>();
	private List<Item> itemsHelmet = new List<Item>();
	private List<Item> itemsOther = new List<Item>();
	private List<HeroTemplate> heroes = new List<HeroTemplate>();

	public List<string> tutorialMessages = new List<string>();

	/// <summary>
	/// Starts at Length, which matches none of the steps this class checks, so no tutorial branch
	/// runs until OnShowStarted sets PickItem.
	/// </summary>
	public static Tutorial.TutorialStepEnum tutorialId = Tutorial.TutorialStepEnum.Length;
	/// <summary>
	/// Set only by UpdateProgression for the selected hero; ClickedClaimProgressionButton opens a
	/// chest only while this is true.
	/// </summary>
	private bool canClaimProgressionChest = false;

	private ObjectPool<HeroTemplate> _heroPool;
	private ObjectPool<Item> _itemPool;

	[Header("HeroProgression")]
	public List<Image> heroProgressionStars;
	public Image heroProgressionBar;
	public FenleLio.UI.UI_Button chestButton;
	public Transform ChestGraphicParent;
	public List<Image> imagesToDarkenWhenUnclickable;
	public RectTransform characterChestTopbarRect;


	private float currentPercentage;
	/// <summary>
	/// Absolute height change of the overscroll rect between its two sizes; start 400 and end 250
	/// give 150.
	/// </summary>
	private float pixelsPerPercentage;

	public TextMeshProUGUI heroProgressionDescription;
	public TextMeshProUGUI heroWonOutof;
	public Color inactiveColor = new Color(0.48f, 0.48f, 0.48f, 1.00f);
	/// <summary>
	/// An enabled lerper is treated as one mid-move (ShowItems refuses to start while one is
	/// enabled), so this reports a running item-view slide only while the panel is active.
	/// </summary>
	public bool IsAnimatingTransition()
	{
		return this.gameObject.activeInHierarchy && (itemPositioner.enabled || scrollerHeaderPositoner.enabled);
	}

	/// <summary>
	/// Created on first access, which is CreateHeroes during Awake, with room for GameData's hero
	/// count.
	/// </summary>
	private ObjectPool<HeroTemplate> heroPool
	{
		get
		{
			if (_heroPool == null)
			{
				_heroPool = new ObjectPool<HeroTemplate>(heroTemplate, pooledObjects, GameData.GetInstance().GetHeroCount());
			}
			return _heroPool;
		}
	}
	/// <summary>
	/// Lazily created, sized to the catalog item count; CreateItems draws one tile per item and
	/// then one more per equipment slot.
	/// </summary>
	private ObjectPool<Item> itemPool
	{
		get
		{
			if (_itemPool == null)
			{
				_itemPool = new ObjectPool<Item>(itemTemplate.GetComponent<Item>(), pooledObjects, GameData.GetInstance().allItems.Count);
			}
			return _itemPool;
		}
	}

	/// <summary>
	/// Items are built before heroes. Both lists must exist before OnShowStarted, since LoadHeros
	/// and LoadItems only index into what is made here.
	/// </summary>
	private void Awake()
	{
		this.CreateItems();
		this.CreateHeroes();
	}
	private GameObject _chestGraphic;
	public GameObject inProgressSection;
	public GameObject completedSection;
	public override void OnShowStarted()
	{
		// Drops the chest instance left by the last UpdateProgression so that a second one is not
		// stacked under ChestGraphicParent.
		if (_chestGraphic)
			Destroy(_chestGraphic.gameObject);

		if (tutorial != null)
		{
			tutorial.gameObject.SetActive(false);
		}
		this.popupTextBox.gameObject.SetActive(false);

		for (int i = 0; i < hightlightEquipped.Count; i++)
		{
			hightlightEquipped[i].SetActive(false);
		}
		itemSelectedButton.gameObject.SetActive(false);

		// Only here does the static opening choice become the live view state for this show.
		this.isShowingItems = UI_Game_Hero.showItems;

		this.pixelsPerPercentage = Mathf.Abs(this.overscoller.endSize.y - overscoller.startSize.y);
		this.itemScroller.normalizedPosition = new Vector2(0f, 1f);
		// In the item view the hero grid sits at 1 and the item grid and headers at 0; the hero
		// view is the reverse.
		this.heroPositioner.SetPercentage(UI_Game_Hero.showItems ? 1 : 0);
		this.itemPositioner.SetPercentage(UI_Game_Hero.showItems ? 0 : 1);
		this.scrollerHeaderPositoner.SetPercentage(UI_Game_Hero.showItems ? 0 : 1);
		this.scrollerHeader.SetPercentage(UI_Game_Hero.showItems ? 0 : 1);

		// Overscroll elements all restart at 0; this also overrides the scroller header positioner
		// value set just above, so it starts at 0 in either view.
		this.currentPercentage = 0f;
		this.overscoller.SetPercentage(this.currentPercentage);
		for (int i = 0; i < overscrollers.Count; i++)
		{
			overscrollers[i].SetPercentage(this.currentPercentage);
		}
		this.scrollerHeaderPositoner.SetPercentage(this.currentPercentage);
		this.goldFramePositoner.SetPercentage(this.currentPercentage);

		if (GameData.GetInstance().playerData.GetSelectedHero() != null)
		{
			this.headerText.text = Localizer.GetString(GameData.GetInstance().playerData.GetSelectedHero().name, TextType.SwipeFighters).ToBoldString();
		}
		// Data is rebound before Update is called directly, so the item-view overscroll pinning
		// applies before the first rendered frame.
		this.LoadHeros();
		this.LoadItems();
		this.Update();
		// The pref must be exactly 1 to start the pick-item step; writing 2 afterwards keeps it
		// from starting again on later shows.
		bool doItemTutorial = UnityEngine.PlayerPrefs.GetInt("DoItemTutorial", 0) == 1;
		if (GameData.GetInstance().playerData.IsShowingTutorial && !Tutorial.abTesting && tutorial != null  && doItemTutorial)
		{
			this.tutorial.TutorialClosed();
			this.tutorial.gameObject.SetActive(true);
			UI_Game_Hero.tutorialId = Tutorial.TutorialStepEnum.PickItem;
			this.tutorial.ShowTutorial("PickItem", null, false);
			// Index 0 is the pick-item text; later steps read indexes 1 and 3, so the list needs
			// at least four entries once the tutorial runs.
			this.tutorial.SetDescription(Localizer.GetString(this.tutorialMessages[0], TextType.SwipeFighters), -1);
			PlayerPrefs.SetInt("DoItemTutorial", 2);
		}
		else if(tutorial != null)
        {
			tutorial.gameObject.SetActive(false);
		}

		if (GameData.GetInstance().playerData.IsShowingTutorial)
		{
			if (Tutorial.TutorialStepEnum.PickItem == UI_Game_Hero.tutorialId)
			{
				// Points the tutorial at the first weapon tile, in sorted order, that the player
				// owns and can upgrade; if none qualifies, the target is left unchanged.
				for (int j = 0; j < itemsWeapon.Count; j++)
				{
					if (GameData.GetInstance().playerData.ownedItems.Contains(itemsWeapon[j].template) && itemsWeapon[j].template.CanBeUpgraded())
					{
						this.tutorial.SetTarget(0, itemsWeapon[j].transform.GetChild(0) as RectTransform, null);
						break;
					}
				}
			}
		}

		// Cached for Update, which stays inactive until the first show has run.
		mainPanel = CanvasController.GetPanel<UI_Game_Main>();
	}
	private UI_Game_Main mainPanel;
	public override void OnShowComplete()
	{
		// Forces layout groups to settle their positions once the show animation ends.
		Canvas.ForceUpdateCanvases();
	}

	public override void OnHideStarted()
	{
		if (_chestGraphic)
			Destroy(_chestGraphic.gameObject);
	}

	public override void OnHideComplete()
	{
		if (tutorial != null)
		{
			tutorial.TutorialClosed();
		}
	}

	/// <summary>
	/// Since an overload with an optional flag also exists, a call with no arguments binds here by
	/// C# overload rules, so LoadItems never plays the stat animation.
	/// </summary>
	public void UpdateStatsSummary()
	{
		Hero hero = GameData.GetInstance().playerData.GetSelectedHero();
		if (hero == null)
		{
			return;
		}

		HeroEquipment equipment = GameData.GetInstance().GetEquipment(hero);
		// Each total is the hero's base stat plus the sum over equipped templates; base attack 10
		// with items giving 5 and 3 shows "18".
		int attack = 0;
		int defence = 0;
		int hp = 0;

		SetHeaderGlow.SetActive(false);
		if(equipment != null)
		{

			for (int i = 0; i < equipment.equipedItems.Count; i++)
			{
				attack += equipment.equipedItems[i].GetAttackValue();
				defence += equipment.equipedItems[i].GetDefenceValue();
				hp += equipment.equipedItems[i].GetHpValue();
			}
		}

		this.strengthAmount.text = ((float)hero.baseAttack + (float)attack).ToString("0").ToBoldString();
		this.defenceAmount.text = ((float)hero.baseDefence + (float)defence).ToString("0").ToBoldString();
		this.hpAmount.text = ((float)hero.baseHp + (float)hp).ToString("0").ToBoldString();
	}

	/// <summary>
	/// The same totals as the parameterless overload, but the flag must be passed explicitly to
	/// play the increase animation on all three labels.
	/// </summary>
	public void UpdateStatsSummary(bool AnimateStats = false)
	{
		Hero hero = GameData.GetInstance().playerData.GetSelectedHero();
		if (hero == null)
		{
			return;
		}

		HeroEquipment equipment = GameData.GetInstance().GetEquipment(hero);
		int attack = 0;
		int defence = 0;
		int hp = 0;

		SetHeaderGlow.SetActive(false);
		if (equipment != null)
		{

			for (int i = 0; i < equipment.equipedItems.Count; i++)
			{
				attack += equipment.equipedItems[i].GetAttackValue();
				defence += equipment.equipedItems[i].GetDefenceValue();
				hp += equipment.equipedItems[i].GetHpValue();
			}
		}

		this.strengthAmount.text = ((float)hero.baseAttack + (float)attack).ToString("0").ToBoldString();
		this.defenceAmount.text = ((float)hero.baseDefence + (float)defence).ToString("0").ToBoldString();
		this.hpAmount.text = ((float)hero.baseHp + (float)hp).ToString("0").ToBoldString();

		if (AnimateStats)
		{
			this.strengthAmount.GetComponent<AnimationManager>().Play("StatIncrease", 1f, 0);
			this.defenceAmount.GetComponent<AnimationManager>().Play("StatIncrease", 1f, 0);
			this.hpAmount.GetComponent<AnimationManager>().Play("StatIncrease", 1f, 0);
		}
	}
	/// <summary>
	/// Called every frame by Unity and once directly from OnShowStarted.
	/// </summary>
	public void Update()
	{
		if (isShowingItems)
		{
			// During the tutorial the item list is held at the top and the overscroll at 1 every
			// frame, so the target tile cannot scroll away.
			if (GameData.GetInstance().playerData.IsShowingTutorial)
			{
				itemScroller.StopMovement();
				itemScroller.normalizedPosition = new Vector2(0f, 1f);
				currentPercentage = 1f;
				this.overscoller.SetPercentage(this.currentPercentage);
				for (int i = 0; i < overscrollers.Count; i++)
				{
					overscrollers[i].SetPercentage(this.currentPercentage);
				}
				this.scrollerHeaderPositoner.SetPercentage(this.currentPercentage);
				this.goldFramePositoner.SetPercentage(this.currentPercentage);
			}
			else
			{
				float decimalPercent = 1f;
				// Outside the tutorial the overscroll is only forced to 1 once its lerper has
				// stopped, so an ongoing slide is not cut short; the gold frame header lerper is
				// then switched off.
				if (!overscoller.enabled)
				{
					this.overscoller.SetPercentage(decimalPercent);
					for (int i = 0; i < overscrollers.Count; i++)
					{
						overscrollers[i].SetPercentage(decimalPercent);
					}
					this.scrollerHeaderPositoner.SetPercentage(decimalPercent);
					this.goldFramePositoner.SetPercentage(decimalPercent);
					goldFrameHeader.enabled = false;
				}
			}
		}
		// Level-up checks on the main panel are polled from here while this panel updates.
		if (mainPanel != null)
		{
			mainPanel.CheckLevelUp();
		}
	}

	/// <summary>
	/// To setup for pooling
	/// </summary>
	private void CreateHeroes()
	{
		// One card per hero in allHeroes order; the heroes list keeps that count, and LoadHeros
		// later reuses the cards by index with sorted data.
		var length = GameData.GetInstance().allHeroes.Count;
		for (int i = 0; i < length; i++)
		{
			Hero hero = GameData.GetInstance().allHeroes[i];
			HeroTemplate heroTemplate = heroPool.GetObject();
			heroTemplate.gameObject.SetActive(true);
			bool purchased = GameData.GetInstance().IsHeroBought(hero);
			bool canBuy = GameData.GetInstance().CanBuyHero(hero);
			string cost = PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(hero.Id).ToString();
			// The lambda captures the loop-local hero, which is new on each pass, so each card
			// selects its own hero.
			heroTemplate.Setup(Localizer.GetString(hero.name, TextType.SwipeFighters), cost, hero.icon, purchased, canBuy, heroGrid.transform, () => {
				this.ClickedHero(hero);
			});
			heroes.Add(heroTemplate);
		}
	}
	/// <summary>
	/// To load the visuals and whatnot of the heroes
	/// then sort
	/// </summary>
	public void LoadHeros()
	{
		// Stable partition: owned or buyable heroes first and the rest after, each in catalog
		// order; [A locked, B bought, C buyable] becomes [B, C, A].
		List<Hero> sortedHeroes = new List<Hero>();
		List<Hero> available = new List<Hero>();
		List<Hero> unavailable = new List<Hero>();
		var amount = GameData.GetInstance().allHeroes.Count;
		for (int i = 0; i < amount; i++)
		{
			var h = GameData.GetInstance().allHeroes[i];
			if( GameData.GetInstance().IsHeroBought(h) || GameData.GetInstance().CanBuyHero(h))
				available.Add(h);
			else
				unavailable.Add(h);

		}
		sortedHeroes.AddRange(available);
		sortedHeroes.AddRange(unavailable);

		for (int i = 0; i < amount; i++)
		{
			Hero hero = sortedHeroes[i];
			// Card i is rebound to sortedHeroes[i], so cards change heroes whenever availability
			// changes; the click closure is replaced along with it.
			heroes[i].gameObject.SetActive(true);
			bool purchased = GameData.GetInstance().IsHeroBought(hero);
			bool canBuy = GameData.GetInstance().CanBuyHero(hero);
			string cost = PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(hero.Id).ToString();
			heroes[i].Setup(Localizer.GetString(hero.name, TextType.SwipeFighters), cost, hero.icon,purchased, canBuy, heroGrid.transform, () =>
			{
				this.ClickedHero(hero);
			});
		}
	}
	/// <summary>
	/// To setup for poolin
	/// </summary>
	private void CreateItems()
	{
		// Tiles are made per type in sorted order and parented under their type's container.
		EquippmentItems = new List<Item>();
		List<ItemTemplate> weapons = this.GetList(ItemTemplate.ItemType.Weapon);
		List<ItemTemplate> helmets = this.GetList(ItemTemplate.ItemType.Helmet);
		List<ItemTemplate> other = this.GetList(ItemTemplate.ItemType.Other);
		//obtain a list of items
		for (int i = 0; i < weapons.Count; i++)
		{
			var item = SetupItem(weapons[i], weaponsParent);
			itemsWeapon.Add(item);
		}
		for (int i = 0; i < other.Count; i++)
		{
			var item = SetupItem(other[i], othersParent);
			itemsOther.Add(item);	
		}
		for (int i = 0; i < helmets.Count; i++)
		{
			var item = SetupItem(helmets[i], helmetsParent);
			itemsHelmet.Add(item);
		}

		// At this point EquippmentItems is still empty, so this pass only binds the grid tiles and
		// refreshes stats; the slots are filled just below.
		LoadItems();

		for (int i = 0; i < EquippmentSlots.Count; i++)
		{
			// One pooled Item per slot, attached with worldPositionStays false so it takes the
			// slot's local space, then dropped 20 units.
			Item newItem = itemPool.GetObject();
			newItem.transform.SetParent(EquippmentSlots[i].transform, false);
			newItem.transform.localPosition = new Vector3(0, -20, 0);
			EquippmentItems.Add(newItem);
			newItem.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Creates the new item template using the item template
	/// </summary>
	/// <param name="template"></param>
	/// <param name="parent"></param>
	/// <returns></returns>
	private Item SetupItem(ItemTemplate template, RectTransform parent)
	{
		// The lambda captures this item, so the callback always reports the tile it was made for.
		Item item = itemPool.GetObject();
		item.name = "Item";
		item.Initialize(template, () => { this.ClickedItem(item); }, parent, true);

		return item;
	}

	/// <summary>
	/// Loads all item data
	/// </summary>
	public void LoadItems()
	{
		// The lists are rebuilt on every call. Ownership changes reorder them, so a tile at a
		// given index can be given a different template than before; the counts stay fixed because
		// GetList returns every item of the type whether owned or not.
		var weapons = this.GetList(ItemTemplate.ItemType.Weapon);
		var helmets = this.GetList(ItemTemplate.ItemType.Helmet);
		var other = this.GetList(ItemTemplate.ItemType.Other);

		//add item graphic
		for (int i = 0; i < weapons.Count; i++)
		{
			Item item = itemsWeapon[i];
			var template = weapons[i];
			item.Initialize(template, () => { this.ClickedItem(item); }, weaponsParent, true);
		}
		for (int i = 0; i < other.Count; i++)
		{
			Item item = itemsOther[i];
			var template = other[i];
			item.Initialize(template, () => { this.ClickedItem(item); }, othersParent, true);
		}
		for (int i = 0; i < helmets.Count; i++)
		{
			Item item = itemsHelmet[i];
			var template = helmets[i];
			item.Initialize(template, () => { this.ClickedItem(item); }, helmetsParent, true);
		}

		HeroEquipment equipment = GameData.GetInstance().playerData.GetSelectedHeroEquipment();
		
		// Slot index picks the type: 0 weapon, 1 helmet, 2 other. Any further slot, or every slot
		// when the hero has no equipment, gets null and is hidden.
		for (int i = 0; i < EquippmentItems.Count; i++)
		{
			ItemTemplate template = null;
			if (equipment != null)
			{
				if (i == 2)
				{
					template = equipment.equipedItems.Get(h => h.type == ItemTemplate.ItemType.Other);
				}
				else if(i == 1)
				{
					template = equipment.equipedItems.Get(h => h.type == ItemTemplate.ItemType.Helmet);
				}
				else if(i == 0)
				{
					template = equipment.equipedItems.Get(h => h.type == ItemTemplate.ItemType.Weapon);
				}
			}
			if (template != null)
			{
				// Copied into a local so the closure keeps this slot's Item rather than the loop
				// index.
				Item clickedItem = EquippmentItems[i];
				EquippmentItems[i].Initialize(template, () => { this.ClickedItem(clickedItem); }, EquippmentItems[i].transform.parent, false);
				
			}
			else
			{
				EquippmentItems[i].gameObject.SetActive(false);
			}
		}

		// Binds to the parameterless overload, so no stat animation plays.
		this.UpdateStatsSummary();
	}
	/// <summary>
	/// Used to get the list of the specified itemType
	/// </summary>
	/// <param name="itemType"></param>
	/// <returns></returns>
	private List<ItemTemplate> GetList(ItemTemplate.ItemType itemType)
	{
		// Each catalog entry of the type is swapped for the player's owned object with the same Id
		// when there is one, so tiles carry the player's copy.
		List<ItemTemplate> list = new List<ItemTemplate>();

		var length = GameData.GetInstance().allItems.Count;
		for (int i = 0; i < length; i++)
		{
			if (GameData.GetInstance().allItems[i].type == itemType)
			{
				ItemTemplate itemTemplate = GameData.GetInstance().allItems[i];
				var found = GameData.GetInstance().playerData.ownedItems.Get(f => f != null && f.Id == itemTemplate.Id);
				if (found != null)
					itemTemplate = found;

				list.Add(itemTemplate);
			}
		}

		// Key is 10000 if owned plus the drop rate cut to an int, sorted ascending and then
		// reversed to descending. Owned with rate 5 scores 10005 and unowned with rate 80 scores
		// 80, so owned items lead while rates stay below 10000.
		list.Sort((ItemTemplate i1, ItemTemplate i2) =>
		{
			
			int i1OwnBonus = 0;
			int i2OwnBonus = 0;

			//owns?
			if (GameData.GetInstance().playerData.OwnsItem(i1))
				i1OwnBonus += 10000;
			if (GameData.GetInstance().playerData.OwnsItem(i2))
				i2OwnBonus += 10000;

			i1OwnBonus += (int)i1.DropRate;
			i2OwnBonus += (int)i2.DropRate;

			//sort:
			return i1OwnBonus.CompareTo(i2OwnBonus);
		});
		list.Reverse();
		return list;
	}

	/// <summary>
	/// Needs a selected hero, since its name is read without a check. The guard starts a slide only
	/// from the hero view with both main lerpers idle; overrideVal skips the guard and snaps
	/// positions. LoadItems runs either way.
	/// </summary>
	public void ShowItems(bool overrideVal = false)
	{
		if ((!isShowingItems && !heroPositioner.enabled && !itemPositioner.enabled) || overrideVal)
		{
			this.headerText.text = Localizer.GetString(GameData.GetInstance().playerData.GetSelectedHero().name, TextType.SwipeFighters).ToBoldString();

			this.isShowingItems = true;
			if (overrideVal)
			{
				// Snapping sets the item-view end positions directly, with no animation.
				goldFramePositoner.SetPercentage(0f);
				scrollerHeaderPositoner.SetPercentage(0f);

				heroPositioner.SetPercentage(1f);
				itemPositioner.SetPercentage(0f);

				scrollerHeader.SetPercentage(0f);
				goldFrameHeader.SetPercentage(0f);
			}
			else
			{
				heroPositioner.Move(false, this.transitionDuration);
				itemPositioner.Move(true, this.transitionDuration);
				scrollerHeader.Move(true, this.transitionDuration);
				goldFrameHeader.Move(true, this.transitionDuration);
				overscoller.Move(false, this.transitionDuration);
				for (int i = 0; i < overscrollers.Count; i++)
				{
					overscrollers[i].Move(false, this.transitionDuration);
				}
				this.scrollerHeaderPositoner.Move(false, this.transitionDuration);
				this.goldFramePositoner.Move(false, this.transitionDuration);
			}

		}

		this.LoadItems();
	}

	/// <summary>
	/// At the pick-item step any tile click moves the tutorial to the upgrade step on the item
	/// menu, even for an unowned item, which then stops at the ownership check below.
	/// </summary>
	public void ClickedItem(Item item)
	{
		if (GameData.GetInstance().playerData.IsShowingTutorial && Tutorial.TutorialStepEnum.PickItem == UI_Game_Hero.tutorialId)
		{
			if (!Tutorial.abTesting)
			{
				this.tutorial.TutorialClosed();
				UI_Game_Hero.tutorialId = Tutorial.TutorialStepEnum.UpgradeItem;
				UI_Menu_Item panel = CanvasController.GetPanel<UI_Menu_Item>();
				this.tutorial.ShowTutorial("UpgradeItem", null, true);
				this.tutorial.SetTarget(0, panel.upgradeButton.transform as RectTransform, panel.tutorialObjects.transform as RectTransform);
				this.tutorial.SetDescription(Localizer.GetString(this.tutorialMessages[1], TextType.SwipeFighters), -1);
				panel.tutorial = this.tutorial;
			}
		}
		if(!GameData.GetInstance().playerData.ownedItems.Contains(item.template))
        {
			Debug.Log("Does not own: " + item.template.Id);
			return;
        }
		this.InfoItemClickedSlim(item);
	}
	/// <summary>
	/// Opens the hero menu first. Each equipped template is matched by Id against the weapon,
	/// helmet and other tiles in that order, and the first match is used. Templates with no tile
	/// are skipped, and with no equipment the method returns after the menu is already open.
	/// </summary>
	public void ClickedHeroInfo()
	{
		CanvasController.OpenPanel(Panels.Menu.Hero);
		UI_Menu_Hero panel = CanvasController.GetPanel<UI_Menu_Hero>();
		if (panel != null)
		{
			Hero selectedHero = GameData.GetInstance().playerData.GetSelectedHero();

			HeroEquipment equipment = GameData.GetInstance().GetEquipment(selectedHero.Id);

			if (equipment == null)
				return;

			List<Item> equippedItems = new List<Item>();

			for (int i = 0; i < equipment.equipedItems.Count; i++)
			{
				Item a = itemsWeapon.Get(h => h.template.Id == equipment.equipedItems[i].Id);
				if (a != null)
				{
					equippedItems.Add(a);
					continue;
				}

				Item b = itemsHelmet.Get(h => h.template.Id == equipment.equipedItems[i].Id);
				if (b != null)
				{
					equippedItems.Add(b);
					continue;
				}

				Item c = itemsOther.Get(h => h.template.Id == equipment.equipedItems[i].Id);
				if (c != null)
				{
					equippedItems.Add(c);
					continue;
				}
			}

			panel.ShowHero(selectedHero, equippedItems, () => {
				this.LoadItems();
			});
		}
	}

	/// <summary>
	/// For an unbought hero: special heroes do nothing, buyable ones open the buy menu with a
	/// reload on close, and the rest do nothing.
	/// </summary>
	public void ClickedHero(Hero clickedHero)
	{

		if (!GameData.GetInstance().IsHeroBought(clickedHero))
		{
			if (PlayFabHandler.instance.balancing.specialHeroes.Contains(clickedHero.Id))
				return;
			if (GameData.GetInstance().CanBuyHero(clickedHero))
			{
				CanvasController.OpenPanel(Panels.Menu.BuyHero);
				UI_Menu_BuyHero panel = CanvasController.GetPanel<UI_Menu_BuyHero>();
				panel.panelClosed += () => {
					this.LoadItems();
				};
				panel.ShowHero(clickedHero);
			}
			return;
		}

		GameData.GetInstance().playerData.SetSelected(clickedHero);
		HeroEquipment equipment = GameData.GetInstance().GetEquipment(clickedHero.Id);
		this.heroPortrait.sprite = clickedHero.icon;
		int highestClaimedStar = GameData.GetInstance().playerData.GetHighestClaimedStar(clickedHero);
		// Stars up to and including the highest claimed index are shown; a value of 1 shows stars
		// 0 and 1.
		for (int i = 0; i < completionStars.Count; i++)
		{
			completionStars[i].gameObject.SetActive(i <= highestClaimedStar);
		}
		this.headerText.text = Localizer.GetString(GameData.GetInstance().playerData.GetSelectedHero().name, TextType.SwipeFighters).ToBoldString();
		UpdateProgression(clickedHero);
		this.LoadItems();
	}

	public TextMeshProUGUI heroProgressionCompleteText;

	/// <summary>
	/// The claimed star count here comes from balancing data, while ClickedHero's star row reads it
	/// from player data.
	/// </summary>
	public void UpdateProgression(Hero forHero)
	{
		if (_chestGraphic)
			Destroy(_chestGraphic.gameObject);

		var highestClaimedStar = PlayFabHandler.instance.balancing.GetHighestClaimedStar(forHero.Id);
		// Three or more claimed stars means every chest is taken: all progression stars are lit
		// and there is no chest or bar.
		if (highestClaimedStar >= 3)
		{
			completedSection.SetActive(true);
			canClaimProgressionChest = false;
			inProgressSection.SetActive(false);
			for (int i = 0; i < heroProgressionStars.Count; i++)
			{
				heroProgressionStars[i].gameObject.SetActive(true);
			}
			string heroName = Localizer.GetString(forHero.name, TextType.SwipeFighters);
			heroProgressionCompleteText.text = Localizer.GetString("Game_Hero_MissionsCompleted", TextType.SwipeFighters, heroName).ToBoldString();
		}
		else
		{
			completedSection.SetActive(false);
			inProgressSection.SetActive(true);
			int wons = PlayFabHandler.instance.balancing.GetWonBattles(forHero.Id);
			for (int i = 0; i < heroProgressionStars.Count; i++)
			{
				heroProgressionStars[i].gameObject.SetActive(i < highestClaimedStar);
			}
			var mission = PlayFabHandler.instance.balancing.genericInfo.GetMissionForHero(forHero.Id);
			// The chest prefab is the mission's chest type for the next unclaimed star,
			// instantiated under ChestGraphicParent.
			_chestGraphic = GameObject.Instantiate(ChestManager.Instance.UiChestObjects[mission.chestType[highestClaimedStar]], ChestGraphicParent);

			var rect = _chestGraphic.GetComponent<RectTransform>();
			rect.ResetVal();
			var controller = _chestGraphic.GetComponent<ChestController>();
			
			// Defaults to the last threshold. While thresholds remain, the next one is used and
			// wins are counted from the sum of the earlier ones: thresholds [5,10,15], one star
			// claimed and 12 wins give 7 of 10.
			int needFightsToUnlockNext = mission.missionUnlockedAt.GetLast();
			if (highestClaimedStar < mission.missionUnlockedAt.Count)
			{
				heroProgressionDescription.text = Localizer.GetString("Game_Hero_WinBattles", TextType.SwipeFighters, mission.missionUnlockedAt[highestClaimedStar].ToString()).ToBoldString();
				needFightsToUnlockNext = mission.missionUnlockedAt[highestClaimedStar];

				int deduction = 0;
				for (int i = 0; i < highestClaimedStar; i++)
				{
					deduction += mission.missionUnlockedAt[i];
				}
				wons = Mathf.Max(0, wons - deduction);
			}

			canClaimProgressionChest = false;
			// Reaching the threshold enables claiming and shakes the chest; the KnowsHeroChest
			// pref shows the info popup only the first time.
			if (wons >= needFightsToUnlockNext)
			{
				heroWonOutof.text = Localizer.GetString("Game_Hero_Claim", TextType.SwipeFighters).ToBoldString();
				canClaimProgressionChest = true;
				controller.Shake();

				if (PlayerPrefs.GetInt("KnowsHeroChest", 0) == 0)
				{
					PlayerPrefs.SetInt("KnowsHeroChest", 1);
					ShowClaimHeroChestPopup();
				}
			}
			else
			{
				controller.SetGraphicColor(new Color(0.33f, 0.33f, 0.33f));
				heroWonOutof.text = (wons + "/" + needFightsToUnlockNext).ToBoldString(); 
			}

			// The same ratio tints the images and sizes the bar over 0 to 298 pixels after
			// clamping; 7 of 10 gives 208.6 pixels.
			float progress = ((float)wons / (float)needFightsToUnlockNext);
			foreach (var imageWeWantDarkened in imagesToDarkenWhenUnclickable)
			{
				imageWeWantDarkened.color = progress>=1f?Color.white: inactiveColor;
			}
			heroProgressionBar.rectTransform.SetWidth(Mathf.Lerp(0f, 298f, Mathf.Clamp01(progress)));
		}
	}

	/// <summary>
	/// Chest type is read from highestClaimed before the increment, so the chest opened is the one
	/// shown. Progress is saved before the section and bottom bar icons are refreshed.
	/// </summary>
	public void ClickedClaimProgressionButton()
	{
		if (canClaimProgressionChest)
		{
			var forHero = GameData.GetInstance().playerData.GetSelectedHero();

			var progression = PlayFabHandler.instance.balancing.progression.GetProgression(forHero.Id);

			var missionInfo = PlayFabHandler.instance.balancing.genericInfo.GetMissionForHero(forHero.Id);
			ChestType chestType = missionInfo.chestType[progression.highestClaimed];

			ChestManager.Instance.OpenChest(new ChestContainer() { ChestType = chestType });

			progression.highestClaimed++;
			PlayFabHandler.instance.balancing.progression.SetProgression(progression);
			UpdateProgression(forHero);
			BottomBar.UpdateIcons();
		}
		else
		{
			ShowClaimHeroChestPopup();
			Debug.LogError("show claim hero chest! info popup");
		}
	}

	/// <summary>
	/// Does nothing unless in the item view. With overrideVal, only the scroller header snaps; the
	/// other lerpers still animate back.
	/// </summary>
	public void BackFromItemSelect(bool overrideVal = false)
	{
		if (isShowingItems)
		{
			isShowingItems = false;

			this.heroPositioner.Move(true, this.transitionDuration);
			this.itemPositioner.Move(false, this.transitionDuration);
			this.goldFrameHeader.Move(false, this.transitionDuration);
			this.overscoller.Move(true, this.transitionDuration);

			if (overrideVal)
			{
				this.scrollerHeader.SetPercentage(1);
			}
			else
			{
				this.scrollerHeader.Move(false, this.transitionDuration);
			}
			for (int i = 0; i < overscrollers.Count; i++)
			{
				overscrollers[i].Move(true, this.transitionDuration);
			}
			this.currentPercentage = 0;
		}
	}

	/// <summary>
	/// Needs equipment for the selected hero. At most one existing item of the clicked type is
	/// removed before adding, so each type holds one entry; the result is saved, then the slots
	/// reload.
	/// </summary>
	public void UseItemClicked(Item clickedItem)
	{
		HeroEquipment equipment = GameData.GetInstance().playerData.GetSelectedHeroEquipment();
		ItemTemplate equippedOfSameType = equipment.equipedItems.Get(i => i.type == clickedItem.template.type);
		if (equippedOfSameType != null)
		{
			equipment.equipedItems.Remove(equippedOfSameType);
		}
		equipment.equipedItems.Add(clickedItem.template);
		GameData.GetInstance().SetEquipment(equipment);
		this.LoadItems();
		BottomBar.UpdateIcons();
	}

	/// <summary>
	/// Opens the item menu only if it is not already active, then gives it the equipped tile of the
	/// same type and the other slot tiles.
	/// </summary>
	public void InfoItemClickedSlim(Item clickedItem)
	{
		if (!CanvasController.GetPanel<UI_Menu_Item>().gameObject.activeInHierarchy)
			CanvasController.OpenPanel(Panels.Menu.Item);

		UI_Menu_Item panel = CanvasController.GetPanel<UI_Menu_Item>();
		if (panel != null)
		{
			Item equiped = this.GetEquiped(clickedItem.template.type);
			panel.ShowItem(clickedItem, equiped, this.GetEquipedWithout(clickedItem.template.type), ()=> 
			{
				// This callback ends the tutorial: it destroys the tutorial object, clears the
				// flag, asks for push permission, records the last tutorial as completed and
				// reloads items.
				if (tutorial != null)
				{
					tutorial.SetTarget(0, tutorial.transform as RectTransform, tutorial.transform as RectTransform);
					Destroy(tutorial.gameObject);
				}
				GameData.GetInstance().playerData.IsShowingTutorial = false;
				NotificationController.GetInstance().AskForPermission(); 
				NotificationController.GetInstance().InitOneSignal();
				PlayerPrefs.SetInt("HasPromtedForPush", 1);
                PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.LAST_TUTORIAL,"Completed");
				this.LoadItems();
			});
			if (equiped != null)
			{
				panel.CompareWith(equiped.template);
			}
			else
			{
				panel.CompareWithNoItem();
			}
			var buttonText = Localizer.GetString("Game_Hero_Use", TextType.SwipeFighters);
			// Use equips the item; at the equip step the tutorial then moves on to point at the
			// home button with message 3.
			panel.SetOnUseClicked(()=> 
			{
				this.UseItemClicked(clickedItem);
				if (GameData.GetInstance().playerData.IsShowingTutorial && Tutorial.TutorialStepEnum.EquipItem == UI_Game_Hero.tutorialId)
				{
					if (!Tutorial.abTesting)
					{
						UI_Game_Hero.tutorialId = Tutorial.TutorialStepEnum.GoToFightTab;
						this.tutorial.TutorialClosed();
						this.tutorial.ShowTutorial("GoToFightTab", () => {
						}, true);
						this.tutorial.SetTarget(0, BottomBar.ourInstance.homeButton.transform as RectTransform, BottomBar.ourInstance.heroTutorial.transform as RectTransform);
						this.tutorial.SetDescription(Localizer.GetString(this.tutorialMessages[3], TextType.SwipeFighters), -1);
						panel.tutorial = this.tutorial;
					}
				}
			},buttonText);
		}
	}

	/// <summary>
	/// Only active slots count, since LoadItems hides slots with no template of their type.
	/// </summary>
	public Item GetEquiped(ItemTemplate.ItemType type)
	{
		return this.EquippmentItems.Get((Item a) => a != null && a.gameObject.activeSelf && a.template != null && a.template.type == type);
	}
	/// <summary>
	/// A copy of all slot items minus the first of the given type; inactive slots are included
	/// here, unlike GetEquiped.
	/// </summary>
	public List<Item> GetEquipedWithout(ItemTemplate.ItemType type)
	{
		List<Item> list = new List<Item>();
		list.AddRange(this.EquippmentItems);
		Item item = list.Get((Item a) => a != null && a.template != null && a.template.type == type);
		if (item != null)
		{
			list.Remove(item);
		}
		return list;
	}

	/// <summary>
	/// Returns when no hero is selected. The guard only blocks the slide back; ClickedHero always
	/// runs, reselecting the hero and refreshing progression and items.
	/// </summary>
	public void ShowHeroes(bool overrideVal = false)
	{
		if (GameData.GetInstance().playerData.GetSelectedHero() == null)
			return;
		
		if ((!this.heroPositioner.enabled && !this.itemPositioner.enabled) || overrideVal)
		{
			this.BackFromItemSelect(overrideVal);
			this.headerText.text = Localizer.GetString(GameData.GetInstance().playerData.GetSelectedHero().name, TextType.SwipeFighters).ToBoldString();
			
		}
		if (overrideVal)
		{
			this.scrollerHeaderPositoner.SetPercentage(1);
			this.scrollerHeader.SetPercentage(1);
		}
		this.ClickedHero(GameData.GetInstance().playerData.GetSelectedHero());
	}

	/// <summary>
	/// Anchors the info box to the chest area of the top bar and passes the localization key.
	/// </summary>
	public void ShowClaimHeroChestPopup()
	{
		this.popupTextBox.Open(characterChestTopbarRect, "Game_Main_CharacterChest_InfoBox");
	}
}
