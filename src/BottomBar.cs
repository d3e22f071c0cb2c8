/*
 * Drives the bottom navigation bar. Awake gives each of the four buttons a fresh click event wired
 * to a Show method. Each Show method sets one glow image, swaps the visible game panel through
 * OpenPanel or switches tabs in the open hero panel, and refreshes the badges. _UpdateIcons
 * computes the badges from GameData and from PlayerPrefs flags that ShowShop writes; it runs on
 * panel switches and once a second after OnShowStarted. When the store is unavailable, ShowShop
 * shows a loader that closes on either the store callback or a timeout coroutine.
 */
using System.Collections;
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BottomBar : UI_PanelBase
{
    /// <summary>
    /// Assigned in Awake; the static UpdateIcons does nothing while this is null.
    /// </summary>
    public static BottomBar ourInstance;

    public Tutorial mainTutorial;
    public Tutorial heroTutorial;
    public Image shopGlow;
    public Image heroGlow;
    public Image itemGlow;
    public Image homeGlow;
    public UI_Button shopButton;
    public UI_Button heroButton;
    public UI_Button itemButton;
    public UI_Button homeButton;

    public AnimationManager shopAnim;
    public AnimationManager heroAnim;
    public AnimationManager itemAnim;
    public AnimationManager homeAnim;

    public NotificationIcon shopIcon;
    public NotificationIcon battleIcon;
    public NotificationIcon heroIcon;
    public NotificationIcon itemIcon;

    public GameObject blocker;

    public RectTransform itemPanelRect;

    private UI_Game_Hero heroPanel;

    #region Setup
    private void Awake()
    {
        ourInstance = this;
  
        // Replacing the events discards any listeners set up in the inspector, so each button runs
        // only the Show call added below.
        shopButton.onClick = new Button.ButtonClickedEvent();
        heroButton.onClick = new Button.ButtonClickedEvent();
        itemButton.onClick = new Button.ButtonClickedEvent();
        homeButton.onClick = new Button.ButtonClickedEvent();

        shopButton.onClick.AddListener(() => 
        { 
            ShowShop(); 
        });

        heroButton.onClick.AddListener(() => 
        { 
            ShowHeroes(); 
        });

        itemButton.onClick.AddListener(() => 
        { 
            ShowItems(); 
        });

        homeButton.onClick.AddListener(() =>
        { 
            ShowHome(); 
        });
        
        // Home starts highlighted; after this each Show method turns on exactly one glow.
        heroGlow.enabled = false;
        homeGlow.enabled = true;
        itemGlow.enabled = false;
        shopGlow.enabled = false;

        UpdateIcons();
    }

    public override void OnShowStarted()
    {
        // Cached for Update, which reads it every frame to drive the blocker.
        heroPanel = CanvasController.GetPanel<UI_Game_Hero>();
        // Clears an earlier repeating refresh so that showing the bar again does not stack a
        // second one-second timer.
        CancelInvoke();
        InvokeRepeating("_UpdateIcons", 1, 1);
    }

    private void Update()
    {
        // Blocks input on the bar while the hero panel is animating a transition.
        blocker.SetActive(heroPanel.IsAnimatingTransition());
    }
    #endregion

    #region Header Button Logic
    public void ShowShop()
    {
        // Pressing shop while the shop is already active does nothing, not even setting the seen
        // flags.
        if (CanvasController.GetPanel<UI_Menu_Shop>().gameObject.activeInHierarchy)
            return;

        heroGlow.enabled = false;
        homeGlow.enabled = false;
        itemGlow.enabled = false;
        shopGlow.enabled = true;

        // These flags remove the starter and Halloween counts from the shop badge in _UpdateIcons.
        PlayerPrefs.SetInt("HasSeenShop", 1);

        if( UI_Game_Shop.IsHalloween() )
        {
            PlayerPrefs.SetInt( "HasSeenHalloweenDeal", 1 );
        }

        // The shop still opens below without waiting; the loader is closed either by this callback
        // or by LoaderTimeout, whichever comes first, and the callback refreshes pack state once
        // the store is ready.
        if (!IAPManager.IsIABAvailable())
        {
            CanvasController.OpenPanel( Panels.Menu.Loader, null, true, false );
            StartCoroutine(LoaderTimeout());

            IAPManager.Initialize(response =>
            {
                RemoveLoader(true, string.Empty);
                CanvasController.GetPanel<UI_Game_Shop>().UpdatePackState();
            });
        }
        else
        {
            CanvasController.GetPanel<UI_Game_Shop>().UpdatePackState();
        }

        OpenPanel<UI_Game_Shop>();
    }

    public void ShowHeroes()
    {
        // Read before any change, to choose between switching tabs in the open hero panel
        // (argument false) and opening it fresh (true).
        bool isHeroPanelOpen = CanvasController.GetPanel<UI_Game_Hero>().gameObject.activeInHierarchy;

        heroGlow.enabled = true;
        homeGlow.enabled = false;
        itemGlow.enabled = false;
        shopGlow.enabled = false;

        UI_Game_Hero.showItems = false;

        if (isHeroPanelOpen)
        {
            // OpenPanel is skipped on this path, so the badges are refreshed here directly.
            CanvasController.GetPanel<UI_Game_Hero>().ShowHeroes(false);
            UpdateIcons();
        }
        else
        {
            OpenPanel<UI_Game_Hero>();
            CanvasController.GetPanel<UI_Game_Hero>().ShowHeroes(true);
        }   
    }

    public void ShowItems()
    {
        // Opening items while the tutorial is showing closes the main tutorial first.
        if( GameData.GetInstance().playerData.IsShowingTutorial )
        {
            mainTutorial.TutorialClosed();
        }

        bool isHeroPanelOpen = CanvasController.GetPanel<UI_Game_Hero>().gameObject.activeInHierarchy;

        GameAnalyticsManager.ItemsUpgradableCount();

        heroGlow.enabled = false;
        homeGlow.enabled = false;
        itemGlow.enabled = true;
        shopGlow.enabled = false;

        UI_Game_Hero.showItems = true;

        if (isHeroPanelOpen)
        {
            CanvasController.GetPanel<UI_Game_Hero>().ShowItems(false);
            UpdateIcons();
        }
        else
        {
            OpenPanel<UI_Game_Hero>();
            CanvasController.GetPanel<UI_Game_Hero>().ShowItems(true);
        }  
    }

    public void ShowHome()
    {
        // Pressing home while main is active does nothing, so CheckLevelUp runs only when coming
        // from another panel.
        if (CanvasController.GetPanel<UI_Game_Main>().gameObject.activeInHierarchy)
        {
            return;
        }


        heroGlow.enabled = false;
        homeGlow.enabled = true;
        itemGlow.enabled = false;
        shopGlow.enabled = false;

        CanvasController.GetPanel<UI_Game_Main>().CheckLevelUp();

        OpenPanel<UI_Game_Main>();
    }

    /// <summary>
    /// Closes the open game panels and opens the requested one
    /// </summary>
    private void OpenPanel<T>() where T : UI_PanelBase
    {
        // Closing first keeps main, hero and shop from being open together.
        CloseAllPanels();

        CanvasController.OpenPanel<T>(null, true);

        UpdateIcons();
    }

    private void CloseAllPanels()
    {
        if (CanvasController.GetPanel<UI_Game_Main>().gameObject.activeInHierarchy)
        {
            CanvasController.ClosePanel<UI_Game_Main>(null, true);
        }
        if (CanvasController.GetPanel<UI_Game_Hero>().gameObject.activeInHierarchy)
        {
            CanvasController.ClosePanel<UI_Game_Hero>(null, true);
        }
        if (CanvasController.GetPanel<UI_Game_Shop>().gameObject.activeInHierarchy)
        {
            CanvasController.ClosePanel<UI_Game_Shop>(null, true);
        }
    }
    #endregion

    /// <summary>
    /// Call this if you need to update the shop/hero/item icons
    /// </summary>
    public static void UpdateIcons()
    {
        // Lets other code refresh the badges without holding a reference to the bar.
        if (ourInstance != null)
        {
            ourInstance._UpdateIcons();
        }
    }

    private void _UpdateIcons()
    {
        // Moving the bar to the last sibling draws it over the panels that OpenPanel just opened,
        // because UGUI draws later siblings on top.
        transform.SetAsLastSibling();

        battleIcon.DisableIcon();

        int shopNotifications = 0;

        // 1. Starter.
        if( !GameData.GetInstance().HasBoughtIAPPackage( IAPManager.ShopItem.SWIPE_IAP_4_StarterPack.ToString() )
            && PlayerPrefs.GetInt( "HasSeenShop", 0 ) != 1 )
        {
            // Example: neither pack bought, shop never opened and IsHalloween true gives "2";
            // after ShowShop sets both flags the badge is hidden.
            shopNotifications++;
        }
        
        // 2. Halloween.
        if( !GameData.GetInstance().HasBoughtIAPPackage( IAPManager.ShopItem.SWIPE_IAP_8_HalloweenPack.ToString() ) 
            && UI_Game_Shop.IsHalloween() 
            && PlayerPrefs.GetInt( "HasSeenHalloweenDeal", 0 ) != 1)
        {
            shopNotifications++;
        }

        if( shopNotifications > 0 )
        {
            shopIcon.EnableIcon( "" + shopNotifications );
        }
        else
        {
            shopIcon.DisableIcon();
        }

        if (GameData.GetInstance().CanPurchaseHero() || GameData.GetInstance().CanClaimAnyHerosChest())
        {
            heroIcon.EnableIcon("!");
        }
        else
        {
            heroIcon.DisableIcon();
        }

        //ITEM ICON
        int upgradable = GameData.GetInstance().GetUpgradableItemsCount();
        if (upgradable > 0)
        {
            // Example: 12 upgradable items show "9+", 3 show "3", and 0 hide the icon.
            if (upgradable > 9)
            {
                itemIcon.EnableIcon("9+");
            }
            else
            {
                itemIcon.EnableIcon("" + upgradable);
            }
        }
        else
        {
            itemIcon.DisableIcon();
        }
    }

    #region Loader Icon
    private void RemoveLoader(bool response, string msg)
    {
        // Stops LoaderTimeout when the store callback wins the race; this also stops any other
        // coroutine running on this component.
        StopAllCoroutines();

        CanvasController.ClosePanel( Panels.Menu.Loader, null, false, false );
	}

	private IEnumerator LoaderTimeout()
	{
		// If the store has not answered within 7 seconds, the loader is closed anyway and the shop
		// stays open.
		yield return new WaitForSeconds(7.0f);

		RemoveLoader(false, string.Empty);
	}
    #endregion // Loader Icon
}
