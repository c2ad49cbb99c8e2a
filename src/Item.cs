/*
 * Drives a clickable item in the scene. Hovering shows its description in the shared description
 * object and turns on its sprite renderer as a highlight; leaving hides both. Clicking records the
 * item's id, description and linked object in ItemManager. The mouse handlers react only while no
 * item is being shown and gameplay is active. Because every item shares ItemManager's description
 * object, HideDescription falls back to the selected item's text when a selection exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Item : MonoBehaviour
{
    /// <summary>
    /// The id is compared with ItemManager's correct and similar lists for the current day, and the
    /// description is the text shown on hover.
    /// </summary>
    public string _itemId, _itemDescription;

    ItemManager _itemManagerScript;
    GameManager _gameManagerScript;
    private AudioPlayer _audioPlayer;

    EventTrigger _eventTrigger;
    EventTrigger.Entry _submit;

    TMP_Text _tmpComponent;

    /// <summary>
    /// Optional linked object. On click, it and this item are handed to ItemManager, and
    /// CallNextDay destroys both.
    /// </summary>
    public GameObject _refItemId;

    /// <summary>
    /// Starts true, so the first hover after load plays no sound. OnMouseExit clears it, and the
    /// next hover plays the sound once.
    /// </summary>
    public bool _isCurrentlyShowing = true;

    private void Awake()
    {
        // Looked up in Awake so the references exist before any mouse event; all three components
        // sit on the GameManager object.
        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _audioPlayer = GameObject.FindWithTag("GameManager").GetComponent<AudioPlayer>();
        _itemManagerScript = GameObject.FindWithTag("GameManager").GetComponent<ItemManager>();
    }

    void Start()
    {

    }

    void Update()
    {
    }

    void AddEvents()
    {
        /// 
        /// Add all necessary events
        /// 
        _eventTrigger = gameObject.AddComponent<EventTrigger>();
        _submit = new EventTrigger.Entry();
        _submit.eventID = EventTriggerType.PointerEnter;
        _submit.callback.AddListener((eventData) => { ShowDescription(); });
        _eventTrigger.triggers.Add(_submit);

        _eventTrigger = gameObject.AddComponent<EventTrigger>();
        _submit = new EventTrigger.Entry();
        _submit.eventID = EventTriggerType.PointerExit;
        _submit.callback.AddListener((eventData) => { HideDescription(); });
        _eventTrigger.triggers.Add(_submit);

        _eventTrigger = gameObject.AddComponent<EventTrigger>();
        _submit = new EventTrigger.Entry();
        _submit.eventID = EventTriggerType.Select;
        _submit.callback.AddListener((eventData) => { _itemManagerScript.SetSelectedItemId(_itemId); });
        _eventTrigger.triggers.Add(_submit);

        _eventTrigger = gameObject.AddComponent<EventTrigger>();
        _submit = new EventTrigger.Entry();
        _submit.eventID = EventTriggerType.Select;
        _submit.callback.AddListener((eventData) => { _itemManagerScript.SetSelectedItemDescription(_itemDescription); });
        _eventTrigger.triggers.Add(_submit);
    }

    public void ShowDescription()
    {
        /// 
        /// Show item description
        /// 
        if (_gameManagerScript._isGameplayActive)
        {
            _tmpComponent = _itemManagerScript._itemDescriptionGO.GetComponent<TMP_Text>();
            _itemManagerScript._itemDescriptionGO.SetActive(true);
            _tmpComponent.text = _itemDescription;
        }
    }

    public void HideDescription()
    {
        /// 
        /// Hide item description
        /// 
        if (string.IsNullOrEmpty(_itemManagerScript._selectedItemId))
        {
            // With no item selected, leaving clears the description text and hides it.
            _tmpComponent = _itemManagerScript._itemDescriptionGO.GetComponent<TMP_Text>();
            _itemManagerScript._itemDescriptionGO.SetActive(false);
            _tmpComponent.text = "";
        }
        else
        {
            // With a selection, the shared text goes back to the selected item's description, so
            // the choice stays visible after hovering other items.
            _tmpComponent = _itemManagerScript._itemDescriptionGO.GetComponent<TMP_Text>();
            _itemManagerScript._itemDescriptionGO.SetActive(true);
            _tmpComponent.text = _itemManagerScript._selectedItemDescription;
        }
    }

    public void HightlightItem()
    {
        /// 
        /// Turn Highlight item
        /// 
        GetComponent<SpriteRenderer>().enabled = true;
    }

    public void OnMouseUp()
    {
        // A click replaces any earlier id and description. The linked object is recorded only when
        // one is assigned, so otherwise the previous item's references stay in ItemManager.
        if (!_gameManagerScript._showingItem && _gameManagerScript._isGameplayActive)
        {
            _itemManagerScript.SetSelectedItemId(_itemId);
            _itemManagerScript.SetSelectedItemDescription(_itemDescription);

            if (_refItemId != null)
            {
                _itemManagerScript.SetItemIdRef(_refItemId, this.gameObject);
            }
        }
    }

    public void OnMouseOver()
    {
        if (!_gameManagerScript._showingItem && _gameManagerScript._isGameplayActive)
        {
            ShowDescription();
            GetComponent<SpriteRenderer>().enabled = true;

            // Plays the hover sound only on the first frame of a hover, not on every OnMouseOver
            // call.
            if (!_isCurrentlyShowing)
            {
                _audioPlayer.PlaySound("HOVER ITEM 1");
                _isCurrentlyShowing = true;
            }
        }
    }

    public void OnMouseExit()
    {
        if (!_gameManagerScript._showingItem && _gameManagerScript._isGameplayActive)
        {
            // Resetting the flag lets the next hover play its sound again.
            _isCurrentlyShowing = false;
            HideDescription();
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
