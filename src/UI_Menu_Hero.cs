/*
 * Shows a hero's portrait, localized name and description, and attack, defence and HP totals. Each
 * total is the hero's base value plus the contributions of the items GameData reports as equipped.
 * ShowHero does all the work: it clears every item slot, then fills the slot for each equipped
 * item, using the item's type as the index. SetupPanel only checks that it received the right
 * setup type.
 */
using FenleLio;
using FenleLio.UI;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using FenleLio.TextLocalization;
using System.Collections.Generic;
using System;

public class UI_Menu_Hero : UI_PanelBase
{
    [Header("Stuff")]
    public Image portrait;
    public TextMeshProUGUI header;
    public TextMeshProUGUI description;
    public Sprite itemFrameBG;

    [Header("StatsRaw")]
    public TextMeshProUGUI attackHeader;
    public TextMeshProUGUI attackValue;
    public TextMeshProUGUI defenceHeader;
    public TextMeshProUGUI defenceValue;
    public TextMeshProUGUI HpHeader;
    public TextMeshProUGUI HpValue;

    [Header("Item Stats")]
    public List<Image> frameSlots = new List<Image>();
    public List<Image> itemSlots = new List<Image>();
    public List<Image> itemRaritys = new List<Image>();
    public List<TextMeshProUGUI> itemCount = new List<TextMeshProUGUI>();
    public List<TextMeshProUGUI> itemLevelCount = new List<TextMeshProUGUI>();
    /// <summary>
    /// Indexed by the numeric value of an item's DropRate.
    /// </summary>
    public List<Sprite> rarityImages = new List<Sprite>();
    public List<UpgradeBar> upgradeValues = new List<UpgradeBar>();

    //Internal values
    Hero currentHero;
    List<Item> equippedItems;
    Action itemViewedCallback;

    #region UIPanel

    public class PanelSetup : PanelSetupBase
    {
        public string data;
        public PanelSetup(string data)
        {
            this.data = data;
        }
    }

    public override void SetupPanel(PanelSetupBase panelData)
    {
        var setup = panelData as PanelSetup;

        if (setup == null)
        {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }
    }

    public override void OnShowStarted()
    {
    }

    public override void OnShowComplete()
    {
    }

    public override void OnHideStarted()
    {
    }

    public override void OnHideComplete()
    {
    }
    #endregion



    public void ClickedClose()
    {
        CanvasController.ReturnToPreviousPanel();
    }

    public void ClickedPurchase(int id)
    {

    }

    /// <summary>
    /// Stores the callback, the item list and the hero. The shown stats and slots come from
    /// GameData.GetEquipment(hero), not from the equippedItems argument.
    /// </summary>
    public void ShowHero(Hero hero, List<Item> equippedItems, Action upgradeItemCallback)
    {
        itemViewedCallback = upgradeItemCallback;
        this.equippedItems = equippedItems;
        currentHero = hero;

        // The loop runs up to itemSlots.Count and uses the same index into upgradeValues and
        // itemLevelCount, so both must be at least that long. SetValue(-1, -1, false) is the
        // cleared state.
        for (int i = 0; i < itemSlots.Count; i++)
        {
            itemSlots[i].sprite = null;
            if (upgradeValues[i] != null)
            {
                upgradeValues[i].SetValue(-1, -1, false);
            }
            itemLevelCount[i].text = string.Empty;
        }

        for (int i = 0; i < frameSlots.Count; i++)
        {
            // All frames are hidden first, and only types with an equipped item are shown again
            // below.
            frameSlots[i].gameObject.SetActive(false);
        }

        //Get Equipped data
        HeroEquipment equipment = GameData.GetInstance().GetEquipment(hero);
        int totalDamage = 0;
        int totalDefence = 0;
        int totalHp = 0;
        // With no equipment record, every slot stays cleared and the stats equal the hero's base
        // values.
        if (equipment != null)
        {
            for (int i = 0; i < equipment.equipedItems.Count; i++)
            {
                // If two items share a type, the later one overwrites the slot's display, but both
                // still add to the totals.
                frameSlots[(int)equipment.equipedItems[i].type].gameObject.SetActive(true);
                itemSlots[(int)equipment.equipedItems[i].type].sprite = equipment.equipedItems[i].image;
                itemSlots[(int)equipment.equipedItems[i].type].color = Color.white;
                itemRaritys[(int)equipment.equipedItems[i].type].sprite = rarityImages[(int)equipment.equipedItems[i].DropRate];

                upgradeValues[(int)equipment.equipedItems[i].type].SetValue(equipment.equipedItems[i].stackCount, equipment.equipedItems[i].GetStackUpgradeCost(), equipment.equipedItems[i].IsMaxUpgraded());

                itemLevelCount[(int)equipment.equipedItems[i].type].text = "<b>" + equipment.equipedItems[i].level.ToString() + "</b>";

                totalDamage += equipment.equipedItems[i].GetAttackValue();
                totalDefence += equipment.equipedItems[i].GetDefenceValue();
                totalHp += equipment.equipedItems[i].GetHpValue();

            }
        }

        //Info
        portrait.sprite = hero.icon;
        header.text = Localizer.GetString(hero.name, TextType.SwipeFighters);
        description.text = Localizer.GetString(hero.description, TextType.SwipeFighters);

        // For example, baseAttack 10 with items giving 5 and 3 shows 18.
        attackValue.text = (hero.baseAttack + totalDamage).ToString();
        defenceValue.text = (hero.baseDefence + totalDefence).ToString();
        HpValue.text = (hero.baseHp + totalHp).ToString();

        if (!GameData.GetInstance().IsHeroBought(hero))
        {
            bool isCanBuy = GameData.GetInstance().CanBuyHero(hero);

            if (isCanBuy)
            {

            }
        }
    }
}
