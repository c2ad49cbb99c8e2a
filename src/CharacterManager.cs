/*
 * Keeps references to five character objects and shows at most one of them for the current day.
 * InitRefs finds each character by tag and hides it, then caches the GameManager and PlayerControl
 * components. ShowCharacter reads the GameManager's current day and activates the matching
 * character, hiding the other four. HideCharacter deactivates all five. InitRefs must run first,
 * because the other two methods use the cached fields without null checks.
 */
using UnityEngine;
using TMPro;

public class CharacterManager : MonoBehaviour
{
    // Initialising variables
    public GameObject _burnett;
    /// <summary>
    /// Each of these can also be set in the Inspector; InitRefs only replaces a value when an
    /// object with the matching tag exists.
    /// </summary>
    public GameObject _heather;
    public GameObject _kato;
    public GameObject _lily;
    public GameObject _maggie;

    private GameManager _gameManagerScript;
    private PlayerControl _playerControlScript;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitRefs()
    {
        // Find character object and set it to inactive
        if (GameObject.FindWithTag("Burnett"))
        {
            // FindWithTag runs twice: once for the test and once for the assignment.
            _burnett = GameObject.FindWithTag("Burnett");
        }
        // A field with no tagged object and no Inspector value stays null here, and ShowCharacter
        // or HideCharacter would then throw on it.
        if (_burnett != null)
        {
            _burnett.gameObject.SetActive(false);
        }
        if (GameObject.FindWithTag("Heather"))
        {
            _heather = GameObject.FindWithTag("Heather");
        }
        if (_heather != null)
        {
            _heather.gameObject.SetActive(false);
        }
        if (GameObject.FindWithTag("Kato"))
        {
            _kato = GameObject.FindWithTag("Kato");
        }
        if (_kato != null)
        {
            _kato.gameObject.SetActive(false);
        }
        if (GameObject.FindWithTag("Lily"))
        {
            _lily = GameObject.FindWithTag("Lily");
        }
        if (_lily != null)
        {
            _lily.gameObject.SetActive(false);
        }
        if (GameObject.FindWithTag("Maggie"))
        {
            _maggie = GameObject.FindWithTag("Maggie");
        }
        if (_maggie != null)
        {
            _maggie.gameObject.SetActive(false);
        }
        // Find GameManager and assign the variable so it can interact with the script
        GameObject gameManager = GameObject.FindWithTag("GameManager");
        // An object tagged GameManager with a GameManager component must exist when InitRefs runs,
        // otherwise this line throws. The same holds for an object tagged Player with
        // PlayerControl on the next line.
        _gameManagerScript = gameManager.GetComponent<GameManager>();
        _playerControlScript = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
    }

    public void ShowCharacter()
    {
        // Days 1 to 5 each turn on exactly one character; for example, day 3 activates Burnett and
        // hides the rest. Any other day value falls to default and returns without changing
        // anything, so whatever was visible stays visible.
        switch (_gameManagerScript._currentDay)
        {
            default:
                return;
            case 1:
                _burnett.gameObject.SetActive(false);
                _heather.gameObject.SetActive(false);
                _kato.gameObject.SetActive(false);
                _lily.gameObject.SetActive(false);
                _maggie.gameObject.SetActive(true);
                return;
            case 2:
                _burnett.gameObject.SetActive(false);
                _heather.gameObject.SetActive(false);
                _kato.gameObject.SetActive(false);
                _lily.gameObject.SetActive(true);
                _maggie.gameObject.SetActive(false);
                return;
            case 3:
                _burnett.gameObject.SetActive(true);
                _heather.gameObject.SetActive(false);
                _kato.gameObject.SetActive(false);
                _lily.gameObject.SetActive(false);
                _maggie.gameObject.SetActive(false);
                return;
            case 4:
                _burnett.gameObject.SetActive(false);
                _heather.gameObject.SetActive(false);
                _kato.gameObject.SetActive(true);
                _lily.gameObject.SetActive(false);
                _maggie.gameObject.SetActive(false);
                return;
            case 5:
                _burnett.gameObject.SetActive(false);
                _heather.gameObject.SetActive(true);
                _kato.gameObject.SetActive(false);
                _lily.gameObject.SetActive(false);
                _maggie.gameObject.SetActive(false);
                return;
        }
    }


    /// <summary>
    /// Unlike InitRefs, this does not search by tag again; it depends on the references InitRefs
    /// already cached.
    /// </summary>
    public void HideCharacter()
    {
        // Find character object and set it to inactive

        _burnett.gameObject.SetActive(false);
        _heather.gameObject.SetActive(false);
        _kato.gameObject.SetActive(false);
        _lily.gameObject.SetActive(false);
        _maggie.gameObject.SetActive(false);
    }
}
