/*
 * Shows one hero's portrait, localized name and description, base stats and price. It buys the
 * hero with soft currency, or offers a route to the shop when coins are short. ShowHero must run
 * before ClickedPurchase, because the purchase uses the hero it stored. Showing the panel opens
 * the TopBar, and both close paths close the TopBar again.
 */
using UnityEngine;
using FenleLio.UI;
using UnityEngine.UI;
using FenleLio.TextLocalization;
using TMPro;



public class UI_Menu_BuyHero : UI_PanelBase 
{
	public class PanelSetup : PanelSetupBase
	{
		public  string data;

		public  PanelSetup( string data )
		{
			this.data = data;
		}
	}

	public Image portrait;
	public TextMeshProUGUI header, description, attackHeader, attackValue, defenceHeader, defenceValue, HpHeader, HpValue, priceTag;
	private Hero currentHero;

	// Use this for initialization
	public override void  SetupPanel( PanelSetupBase panelData )
	{
		PanelSetup _panelData = panelData as PanelSetup;
		if ( _panelData == null )
		{
			Debug.LogError( "Trying to setup panel with incorrect PanelSetup" );
		}
	}

	#region PanelBase Handling
	public override void OnShowStarted()
	{
		//	Nothing Needed Here.
	}

	public override void OnShowComplete()
	{
		CanvasController.OpenPanel( FenleLio.UI.Panels.Menu.TopBar );
	}

	public override void OnHideStarted()
	{
		//	Nothing Needed Here.
	}

	public override void OnHideComplete()
	{
		//	Nothing Needed Here.
	}
	#endregion


	public void ClickedClose()
	{
        CanvasController.ClosePanel( FenleLio.UI.Panels.Menu.TopBar );
		CanvasController.ClosePanel( FenleLio.UI.Panels.Menu.BuyHero );
	}

	public void ClickedPurchase()
	{
		// A balance exactly equal to the cost is enough. For example, 500 coins against a cost of
		// 300 leaves 200 after the deduction below.
		var wasPurchased = GameData.GetInstance().playerData.softCurrency >= PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost( currentHero.Id );
		if ( wasPurchased ) {
			GameData.GetInstance().playerData.softCurrency -= PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(currentHero.Id);
			GameAnalyticsManager.CoinsSpent( PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(currentHero.Id), "Bought_" + currentHero.Id );
            // After the hero is added, the hero panel is reloaded before the new hero is selected,
            // so ClickedHero runs on the refreshed list.
            GameData.GetInstance().playerData.AddHero(currentHero);
            CanvasController.CloseAllNonUIPanels();
            CanvasController.ClosePanel( FenleLio.UI.Panels.Menu.TopBar );
            CanvasController.GetPanel<UI_Game_Hero>().LoadHeros();
            CanvasController.GetPanel<UI_Game_Hero>().ClickedHero(currentHero);
            BottomBar.UpdateIcons();
		}
		
		// When coins are short, the alert's confirm callback closes the TopBar and then the non-UI
		// panels. The shop is shown only from the completion callback of CloseAllNonUIPanels.
		if ( !wasPurchased ) {
			UI_Alert_Generic.Open( UI_Alert_Generic.Alert2Button.NotEnoughCoinsGoToShopConfirm, () =>
			{
                CanvasController.ClosePanel(FenleLio.UI.Panels.Menu.TopBar);
                CanvasController.CloseAllNonUIPanels(() =>
				{
                    BottomBar.ourInstance.ShowShop();
				});
			}, null, true, true );
		}
	}

	public void ShowHero(Hero hero)
	{
		this.currentHero = hero;

		portrait.sprite = hero.icon;
		
		header.text = Localizer.GetString( hero.name, TextType.SwipeFighters );
		description.text = Localizer.GetString( hero.description, TextType.SwipeFighters );
		
		attackValue.text = hero.baseAttack.ToString();
		defenceValue.text = hero.baseDefence.ToString();
		HpValue.text = hero.baseHp.ToString();

        // The price comes from the same GetPurchaseCost lookup that ClickedPurchase charges, so
        // the shown price matches the amount deducted.
        priceTag.text = PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(hero.Id).ToString();
	}
}
