/*
 * Keeps one game controller alive across scene loads. It tracks the current day, the gameplay
 * flags that the player, item and character scripts read, and the background music. StartGamePlay
 * sets the state to Gameplay, and UpdateGameManagerState then resets the day and flags before
 * loading the initial scene. Each day opens with a title cutscene on a panel found by tag.
 * CallNextDay clears the chosen item, advances the day, swaps the previous day's track for the new
 * one and plays that day's title, or loads the Credits scene after the final day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static reference to the surviving manager; the other scripts here reach it with a tag lookup
    /// instead.
    /// </summary>
    public static GameManager instance;

    // Singleton class
    private void Awake()
    {
        // The first manager to wake claims the instance, and a later duplicate destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Survives scene loads so the day counter and flags carry over between the menu, gameplay
        // and Credits scenes.
        DontDestroyOnLoad(transform.gameObject);

        // AudioPlayer must sit on the same GameObject, because every music and sound call in this
        // class goes through it.
        _audioPlayer = GetComponent<AudioPlayer>();
    }



    // Define the possible states of the game manager
    public enum GameManagerState
    {
        Opening,
        Gameplay,
        GameOver,
    }

    // Game manager state
    GameManagerState GMState;

    // Level to be initialized by editor
    public string _initialScene;

    // Game loaded and scene started ?
    bool _gameStarted;

    // Language (PTBR, English)
    string _language = "ptbr";

    // Game Manager Controller
    public bool _cannotMovePlayer;
    public bool _isGameplayActive = true;
    public bool _showingItem;

    /// <summary>
    /// Stays 0 until gameplay starts. UpdateGameManagerState sets it to 1 and CallNextDay adds one
    /// per day.
    /// </summary>
    public int _currentDay = 0;
    public string _mainMenuScene;

    public GameObject _titlePanel;

    /// <summary>
    /// Last playable day; once CallNextDay moves past it, the Credits scene loads.
    /// </summary>
    public int _finalDay = 5; //MAX DEFINED DAYS!!
    /// <summary>
    /// One track name per day, indexed by day minus one, so it needs at least _finalDay entries.
    /// </summary>
    public string[] _musicPerDay;
    private AudioPlayer _audioPlayer;


    private void Start()
    {
        // Starts the menu track at launch; StartGamePlay later stops it by the same name.
        StartCoroutine(_audioPlayer.PlayBgm("MENU", false));
    }
    void Update()
    {

    }

    public void StartGame()
    {
        SceneManager.LoadScene(_initialScene);
    }

    public void StartGamePlay()
    {
        GMState = GameManagerState.Gameplay;
        _audioPlayer.PlaySound("CLICK 1");
        // Switches from the menu track to the day-one track at index 0.
        StartCoroutine(SwitchMusic("MENU", _musicPerDay[0]));
        UpdateGameManagerState();
    }

    /// <summary>
    /// Starts stopping the old track, then waits 2.1 seconds before starting the new one, so the
    /// two coroutines do not begin together.
    /// </summary>
    IEnumerator SwitchMusic(string _from, string _to)
    {
        StartCoroutine(_audioPlayer.StopMusic(_from, true));
        yield return new WaitForSeconds(2.1f);
        StartCoroutine(_audioPlayer.PlayBgm(_to, true));
    }

    public void PlayMenuHoverSound()
    {
        _audioPlayer.PlaySound("HOVER ITEM 2");
    }

    void UpdateGameManagerState()
    {
        // Opening and GameOver both return to the main menu scene, while Gameplay resets the
        // session.
        switch (GMState)
        {
            case GameManagerState.Opening:
                SceneManager.LoadScene(_mainMenuScene);
                break;

            case GameManagerState.Gameplay:

                // Day 1 begins with movement allowed but with gameplay inactive and _showingItem
                // set. Item hovers and clicks stay ignored until these flags change again.
                _gameStarted = true;
                _currentDay = 1;
                _isGameplayActive = false;
                _cannotMovePlayer = false;
                _showingItem = true;
                SceneManager.LoadScene(_initialScene);
                break;

            case GameManagerState.GameOver:
                SceneManager.LoadScene(_mainMenuScene);
                break;
        }
    }

    public void ShowPanelTitle()
    {
        // Searches by tag on each call because the panel belongs to the loaded scene while this
        // manager persists; if none is found, nothing plays.
        if (GameObject.FindWithTag("TitlePanel"))
        {
            _titlePanel = GameObject.FindWithTag("TitlePanel");
            _titlePanel.GetComponent<CutsceneManager>().InitRefs();
            // The day goes in as text, for example "1", with the Title kind, the initialDialogue
            // scene and a hint value of "0".
            StartCoroutine(_titlePanel.GetComponent<CutsceneManager>().PlayCutscene(_currentDay.ToString(), "Title", "initialDialogue", "0"));
        }
    }

    public void CallNextDialog()
    {
        // Uses the CutsceneManager on this manager's own GameObject, not the one on the title
        // panel.
        StartCoroutine(GetComponent<CutsceneManager>().PlayCutscene(_currentDay.ToString(), "Dialogue", "initialDialogue", "0"));
    }

    public void CallNextDay()
    {
        //DESTROY LAST ITEM
        if (GetComponent<ItemManager>()._itemIdHighlightRef != null)
        {
            // Destroys the item object chosen through Item.OnMouseUp and its linked id object,
            // then clears the selection so the new day starts with nothing picked.
            Destroy(GetComponent<ItemManager>()._itemIdHighlightRef);
        }

        if (GetComponent<ItemManager>()._itemIdRef != null)
        {
            Destroy(GetComponent<ItemManager>()._itemIdRef);
        }
        GetComponent<ItemManager>()._selectedItemId = null;
        GetComponent<ItemManager>()._selectedItemDescription = null;


        _currentDay++;

        // With _finalDay 5, moving from day 5 to 6 loads Credits and returns before any music or
        // title is started.
        if (_currentDay > _finalDay) //MAX DEFINED DAYS!!
        {
            SceneManager.LoadScene("Credits");
            return;
        }


        // Tracks are indexed by day minus one, so moving to day 3 switches _musicPerDay[1] to
        // _musicPerDay[2].
        StartCoroutine(SwitchMusic(_musicPerDay[_currentDay - 2], _musicPerDay[_currentDay - 1]));


        // Reuses the panel cached by ShowPanelTitle, so that method must have found a TitlePanel
        // in this scene.
        StartCoroutine(_titlePanel.GetComponent<CutsceneManager>().PlayCutscene(_currentDay.ToString(), "Title", "initialDialogue", "0"));
    }

    public void SetCannotMovePlayer(bool _cannotMovePlayer)
    {
        this._cannotMovePlayer = _cannotMovePlayer;
    }

    public void SetIsGameplayActive(bool _isGameplayActive)
    {
        this._isGameplayActive = _isGameplayActive;
    }

    public void SetShowingItem(bool _showingItem)
    {
        this._showingItem = _showingItem;
    }

    public string GetLanguage()
    {
        return _language;
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
