/*
 * Builds an arena browser. Each time the panel is shown it clones one tile per arena into a grid,
 * marks tiles the player lacks the trophies for as locked, and registers each image with the
 * ArenaScroller. SelectArena then fills a second grid with the heroes that arena unlocks, reusing,
 * adding or destroying child objects to match the count. OnHideComplete destroys the arena tiles
 * so the next show builds them fresh.
 */
using UnityEngine;
using FenleLio.UI;
using Photon;
using UnityEngine.UI;
using FenleLio.TextLocalization;
using TMPro;


public class UI_Menu_Arenas : UI_PanelBase 
{
	public class PanelSetup : PanelSetupBase
	{
		public  string data;

		public  PanelSetup( string data )
		{
			this.data = data;
		}
	}

	public GameObject arenaTemplate, heroTemplate;

	public GridLayoutGroup grid, heroGrid;

	public TextLocalizer header;

	public ArenaScroller arenaScroller;

	public Material areaLockedMaterial;
	public Material heroLockedMaterial;

	/// <summary>
	/// The last arena index accepted by SelectArena. It is read when the panel is shown to place
	/// the scroll view, before SelectArena(0) resets it.
	/// </summary>
	private int arena;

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
		// The templates are hidden so only the clones show; the clones are set active one by one.
		arenaTemplate.gameObject.SetActive( false );
		heroTemplate.gameObject.SetActive( false );

		for (int i = 0; i < GameData.GetInstance().allArenas.Count; i++)
		{
			GameObject clone = Instantiate( arenaTemplate );
			clone.SetActive( true );
			Image arenaIMage = clone.GetComponentInChildren<Image>( true );
			if ( arenaIMage != null )
			{
				arenaIMage.sprite = GameData.GetInstance().allArenas[i].arena.icon;
			}

			TextMeshProUGUI arenaName = clone.GetComponentInChildren<TextMeshProUGUI>( true );
			if ( arenaName != null )
			{
				arenaName.text = Localizer.GetString(GameData.GetInstance().allArenas[i].arena.ArenaName, TextType.SwipeFighters).ToBoldString<string>();
			}

			TextLocalizer unlockAt = arenaIMage.GetComponentInChildren<TextLocalizer>();

			// A positive difference means the arena is still locked. For example, an unlock at 400
			// with 250 trophies gives 150: the locked material is applied and the label shows 400.
			// With 400 or more trophies the label's parent is hidden.
			int req = GameData.GetInstance().allArenas[i].unlockedAtTrophie - GameData.GetInstance().playerData.trophies;
			if (req > 0)
			{
				arenaIMage.material = areaLockedMaterial;
				unlockAt.SetTextParams( new string[]{""+GameData.GetInstance().allArenas[i].unlockedAtTrophie} );
			}
			else
			{
				arenaIMage.material = null;
				unlockAt.transform.parent.gameObject.SetActive( false );
			}

			clone.transform.SetParent( grid.transform );
			clone.transform.ResetVal();
			arenaScroller.AddScalableObject( arenaIMage );
		}

		ScrollRect scrollRect = grid.GetComponentInParent<ScrollRect>();
		if ( scrollRect != null )
		{
			// The horizontal scroll position is the arena index divided by the arena count. For
			// example, arena 2 of 8 gives 0.25.
			scrollRect.normalizedPosition = new Vector2( (float)arena / (float)GameData.GetInstance().allArenas.Count, 0f );
		}
		SelectArena( 0 );
	}

	public override void OnShowComplete()
	{
		//	Nothing Needed Here.
	}

	public override void OnHideStarted()
	{
		//	Nothing Needed Here.
	}

	public override void OnHideComplete()
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same during this
		// loop and every tile is reached.
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Destroy( grid.transform.GetChild( i ).gameObject );
		}
	}
	#endregion


	public void Update()
	{
		
	}

	public void ClickedClose()
	{
		CanvasController.ReturnToPreviousPanel();
	}

	public void SelectArena(int id)
	{
		// The header and the stored index change only for an id in range. The hero lookups below
		// still use id as given.
		if (id.IsInBound(0, GameData.GetInstance().allArenas.Count-1))
		{
			header.SetTextParams( new string[]{""+(id+1)} );
			this.arena = id;
		}

		int req = GameData.GetInstance().allArenas[id].arena.unlockedAtTrophie - GameData.GetInstance().playerData.trophies;
		// Hero children past the count this arena needs are destroyed. Since Destroy is deferred,
		// childCount still counts them in the checks below, which only touch the first ones. For
		// example, 5 children with 3 heroes destroys children 3 and 4.
		for (int i = GameData.GetInstance().allArenas[id].unlocksHeroes.Count; i < heroGrid.transform.childCount; i++)
		{
			Destroy( heroGrid.transform.GetChild( i ).gameObject );
		}

		if (heroGrid.transform.childCount < GameData.GetInstance().allArenas[id].unlocksHeroes.Count)
		{
			// Missing hero slots are cloned from the template. Passing false keeps the clone's
			// local layout under the grid. For example, 3 children with 6 heroes adds 3.
			for (int i = heroGrid.transform.childCount; i < GameData.GetInstance().allArenas[id].unlocksHeroes.Count; i++)
			{
				GameObject clone = Instantiate( heroTemplate );
				clone.transform.SetParent( heroGrid.transform, false );
			}
		}

		for (int i = 0; i < GameData.GetInstance().allArenas[id].unlocksHeroes.Count; i++)
		{
			heroGrid.transform.GetChild( i ).gameObject.SetActive( true );

			if ( heroGrid.transform.GetChild( i ).childCount>0 )
			{
				Image heroIcon =  heroGrid.transform.GetChild( i ).GetChild( 0 ).GetComponent<Image>();
				Image heroButtonImage = heroGrid.transform.GetChild( i ).GetComponent<Image>();
				heroIcon.sprite = GameData.GetInstance().allArenas[id].unlocksHeroes[i].icon;

				// Heroes use the same trophy difference as the arena, so every hero icon and
				// button of a locked arena gets the locked material.
				if (req > 0)
				{
					heroIcon.material = heroLockedMaterial;
					heroButtonImage.material = heroLockedMaterial;
				}
				else
				{
					heroIcon.material = null;
					heroButtonImage.material = null;
				}
			}
		}



	}
}
