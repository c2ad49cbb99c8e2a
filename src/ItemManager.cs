/*
 * Holds the player's current item choice and the scene UI it drives, and grades that choice
 * against per-day answer lists. Items write the selected id, description and linked objects
 * through the setters. PlayerControl calls CheckItem when the player reaches the dialogue spot and
 * uses the returned key to pick a cutscene. InitRefs runs after each scene load to find the
 * show-item button and description object by tag and hide them.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Correct item id per day, indexed by day minus one; it needs an entry for each day CheckItem
    /// runs on.
    /// </summary>
    public string[] _correctItemList = new string[1] { "Dummy" };

    /// <summary>
    /// Ids that count as close answers, one list for each of days 1 to 5.
    /// </summary>
    public List<string> _dayOneSimilar = new List<string> { };
    public List<string> _dayTwoSimilar = new List<string> { };
    public List<string> _dayThreeSimilar = new List<string> { };
    public List<string> _dayFourSimilar = new List<string> { };
    public List<string> _dayFiveSimilar = new List<string> { };

    /// <summary>
    /// Current selection; null means nothing is chosen, which MovePlayerToNpc checks.
    /// </summary>
    public string _selectedItemId, _selectedItemDescription;

    public GameObject _showItemButton;

    public GameObject _activeItemPanel;

    public GameObject _itemDescriptionGO;

    GameManager _gameManagerScript;
    TMP_Text _tmpComponent;

    /// <summary>
    /// The linked id object and the selected item's own object from Item.OnMouseUp;
    /// GameManager.CallNextDay destroys both.
    /// </summary>
    public GameObject _itemIdRef;
    public GameObject _itemIdHighlightRef;

    string _result;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Returns one of three keys that PlayerControl passes on as the cutscene scene name:
    /// rightAnswer, similarAnswer or wrongAnswer.
    /// </summary>
    public string CheckItem()
    {
        // Fetched from the same GameObject on each call, so this component must share it with
        // GameManager.
        _gameManagerScript = GetComponent<GameManager>();

        // On day 2 the selection is compared with _correctItemList[1]. A match returns before the
        // similar lists are checked.
        if (_selectedItemId == _correctItemList[_gameManagerScript._currentDay - 1])
        {
            return "rightAnswer";
        }


        _result = "";
        switch (_gameManagerScript._currentDay)
        {
            case 1:
                // FirstOrDefault returns the matching id, or null when none matches. A day outside
                // 1 to 5 leaves the result empty, which gives wrongAnswer.
                _result = _dayOneSimilar.FirstOrDefault(s => s == _selectedItemId);
                break;
            case 2:
                _result = _dayTwoSimilar.FirstOrDefault(s => s == _selectedItemId);
                break;
            case 3:
                _result = _dayThreeSimilar.FirstOrDefault(s => s == _selectedItemId);
                break;
            case 4:
                _result = _dayFourSimilar.FirstOrDefault(s => s == _selectedItemId);
                break;
            case 5:
                _result = _dayFiveSimilar.FirstOrDefault(s => s == _selectedItemId);
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(_result))
        {
            return "similarAnswer";
        }

        return "wrongAnswer";
    }

    public void InitRefs()
    {
        // Searched by tag after each scene load because these objects belong to the scene; if a
        // tag is not found, the old reference is kept.
        if (GameObject.FindWithTag("ShowItemButton"))
        {
            _showItemButton = GameObject.FindWithTag("ShowItemButton");
        }

        if (_showItemButton != null)
        {
            _showItemButton.gameObject.SetActive(false);
        }

        if (GameObject.FindWithTag("Item Description"))
        {
            _itemDescriptionGO = GameObject.FindWithTag("Item Description");
        }

        if (_itemDescriptionGO != null)
        {
            _itemDescriptionGO.gameObject.SetActive(false);
        }
    }

    public void SetSelectedItemId(string _selectedItemId)
    {
        this._selectedItemId = _selectedItemId;
    }

    public void SetSelectedItemDescription(string _selectedItemDescription)
    {
        this._selectedItemDescription = _selectedItemDescription;
    }

    public void SetItemIdRef(GameObject _itemIdRef, GameObject _itemIdHighlightRef)
    {
        this._itemIdRef = _itemIdRef;
        this._itemIdHighlightRef = _itemIdHighlightRef;
    }

    public void SetActiveItemPanel(GameObject _activeItemPanel)
    {
        this._activeItemPanel = _activeItemPanel;
    }

    public void EnableShowItemButton()
    {
        // Turns on the object, its Image, its Button and its child Text. DisableShowItemButton
        // hides only the Image and the Text.
        _showItemButton.gameObject.SetActive(true);
        _showItemButton.GetComponent<Image>().enabled = true;
        _showItemButton.GetComponent<Button>().enabled = true;
        _showItemButton.transform.Find("Text").gameObject.SetActive(true);
    }

    public void DisableShowItemButton()
    {
        _showItemButton.GetComponent<Image>().enabled = false;
        _showItemButton.transform.Find("Text").gameObject.SetActive(false);
    }

    public void HideItemDescription()
    {
        _itemDescriptionGO.SetActive(false);
        _tmpComponent = _itemDescriptionGO.GetComponent<TMP_Text>();
        _tmpComponent.text = "";
    }

    public void CloseActivePanel()
    {
        // Expects a panel registered through SetActiveItemPanel; Panel.ClosePanel sets it back to
        // null.
        _activeItemPanel.gameObject.SetActive(false);
    }
}
