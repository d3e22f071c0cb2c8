/*
 * Binds a UI slot to one chest record held by ChestManager and keeps the slot's label and sprite
 * in step with that record every frame. Initialize must run before Update does anything: it first
 * forces Awake's empty-slot reset, then picks the record by index, spawns the chest graphic and
 * enables taps. Update moves between counting down, ready and idle. The ready state is latched so
 * the shake and claim text happen once. ClickedChest routes a tap by the same states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ChestButton : MonoBehaviour
{
    public int Index { get; private set; }

    [SerializeField]
    private Image _chestButtonImage;

    [SerializeField]
    private List<Sprite> _chestButtonImages = new List<Sprite>();

    public int _chestSlot = -1;

    private bool _awaken;

    private GameObject _chestGraphic;


    [SerializeField]
    private CanvasGroup _chestGroup;

    [SerializeField]
    private int _chestId;


    [SerializeField]
    private Transform _chestPosition;

    [SerializeField]
    private TMP_Text _chestTime;

    [SerializeField]
    private UI_Button _clickField;

    private ChestController _controller;

    [SerializeField]
    private GameObject _disabledWhenChestFilled;

    private ChestContainer _information;

    public bool isChest => _information != null;

    /// <summary>
    /// Reading this clears the record's flag, so only the first read after a chest becomes new
    /// returns true. It returns false for an empty slot.
    /// </summary>
    public bool IsNew
    {
        get
        {
            if (!isChest)
                return false;

            var returnValue = _information.IsNew;

            _information.IsNew = false;

            return returnValue;
        }
    }

    private bool _ready;

    private bool _waiting;

    /// <summary>
    /// Taps are only possible after Initialize, because Awake turns the click field off. The alert
    /// branch fires when any chest in ChestManager has a ReadyToOpenTime later than
    /// DateTime.MinValue.
    /// </summary>
    public void ClickedChest()
    {
        if (_information.IsReady)
        {
            ChestManager.Instance.OpenChest(_information);
            Debug.LogError("ChestSlot: " + Index);
        }
        else if (_information.IsCountingDown)
            CanvasController.OpenPanel(Panels.Menu.ChestOptions, new UI_Menu_ChestOptions.PanelSetup(_information, Index));
        else if (ChestManager.Instance.Chests.Any(c => c != null && c.ReadyToOpenTime > DateTime.MinValue))
            UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.OnlyActiveChestCanBeOpened);
        else
            CanvasController.OpenPanel(Panels.Menu.ChestOptions, new UI_Menu_ChestOptions.PanelSetup(_information, Index));
    }

    public void Initialize(int index)
    {
        // Calling Awake here lets Initialize run before the engine's own Awake. The _awaken flag
        // keeps the later engine call from resetting the slot.
        Awake();
        Index = index;
        _information = ChestManager.Instance.Chests[index];
        // The prefab comes from UiChestObjects, chosen by the chest's ChestType.
        _chestGraphic = Instantiate(ChestManager.Instance.UiChestObjects[_information.ChestType],
            _chestPosition);
        _chestGraphic.GetComponent<RectTransform>().ResetVal();
        _clickField.interactable = true;
        _disabledWhenChestFilled.SetActive(false);
        _chestButtonImage.gameObject.SetActive(true);
        // Shake and ShowNew both go through this controller.
        _controller = _chestGraphic.GetComponent<ChestController>();
    }

    protected void Awake()
    {
        if (_awaken)
            return;
        _awaken = true;
        Index = -1;
        _clickField.interactable = false;
        _disabledWhenChestFilled.SetActive(true);
        _chestButtonImage.gameObject.SetActive(false);
        _chestGroup.alpha = 1;
    }

    protected void OnDestroy()
    {
        if (_chestGraphic != null)
            Destroy(_chestGraphic);
    }

    protected void Update()
    {
        if (_information == null)
            return;
        // Once the chest is ready, updates stop, so the claim label stays until the slot is
        // rebuilt.
        if (_ready)
            return;
        if (_information.IsCountingDown)
        {
            _waiting = false;
            // For example, if the chest is ready at 14:30 and server time is 13:05, the label
            // shows 1h25min.
            var timeLeft = _information.ReadyToOpenTime.Subtract(GameManager.Instance.GetServerTime());

            _chestTime.text = timeLeft.GetXhXminText();
            // Sprite indices are 0 for idle, 1 for counting and 2 for ready, so the list needs at
            // least three entries.
            _chestButtonImage.sprite = _chestButtonImages[1];
        }
        else if (!_ready && _information.IsReady)
        {
            _ready = true;
            _controller.Shake();
            _chestTime.text = Localizer.GetString("Game_Main_Claim", TextType.SwipeFighters);
            _chestButtonImage.sprite = _chestButtonImages[2];
        }
        else if (!_waiting)
        {
            // The idle label is written once. _waiting is cleared whenever the countdown branch
            // runs.
            _waiting = true;
            var timeLeft = _information.UnlockTime;
            _chestTime.text = timeLeft.GetXhXminText(realText: true);
            _chestButtonImage.sprite = _chestButtonImages[0];
        }
    }

    public void ShowNew()
    {
        // This does nothing until Initialize has spawned a graphic.
        if (_controller != null)
            _controller.ShowNew();
    }
}
