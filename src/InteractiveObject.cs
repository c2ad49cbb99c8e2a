/*
 * Lets a scene object send the player walking to a stand point attached to it. Start finds the
 * managers and player by tag. A mouse release, ignored while an item is being shown, calls
 * GoToObject, which passes this object, the stand point's position and its name to
 * PlayerControl.MovePlayerToObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractiveObject : MonoBehaviour
{

    GameObject _canvas;
    /// <summary>
    /// Its position becomes the walk target, and its name is compared with the InteractivePos
    /// trigger the player reaches.
    /// </summary>
    public GameObject _playerPosition;

    GameManager _gameManagerScript;
    ItemManager _itemManagerScript;
    PlayerControl _playerControlScript;

    EventTrigger _eventTrigger;
    EventTrigger.Entry _submit;

    // Use this for initialization
    void Start()
    {
        _canvas = GameObject.FindGameObjectWithTag("Canvas");
        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _itemManagerScript = GameObject.FindWithTag("GameManager").GetComponent<ItemManager>();
        _playerControlScript = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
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
        _submit.eventID = EventTriggerType.Select;
        // A UI Select event on this object takes the same path as a click.
        _submit.callback.AddListener((eventData) => { GoToObject(); });
        _eventTrigger.triggers.Add(_submit);
    }

    public void OnMouseUp()
    {
        if (!_gameManagerScript._showingItem)
        {
            GoToObject();
        }
    }

    public void GoToObject()
    {
        /// 
        /// Move player to the object
        /// 
        if (_playerControlScript != null)
        {
            _playerControlScript.MovePlayerToObject(this.gameObject, _playerPosition.transform.position, true, _playerPosition.name);
        }
    }
}
