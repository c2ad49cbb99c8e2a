/*
 * When its scene loads, refreshes the cutscene, item and character references on the persistent
 * GameManager object, then shows the current day's title. Doing this in Awake means scene objects
 * loaded with it find the references ready in their Start.
 */
using UnityEngine;

public class ObjInit : MonoBehaviour
{
    GameManager _gameManagerScript;
    ItemManager _itemManagerScript;

    CutsceneManager _cutsceneManagerScript;
    CharacterManager _characterManagerScript;

    private void Awake()
    {
        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _itemManagerScript = GameObject.FindWithTag("GameManager").GetComponent<ItemManager>();

        _cutsceneManagerScript = GameObject.FindWithTag("GameManager").GetComponent<CutsceneManager>();
        _characterManagerScript = GameObject.FindWithTag("GameManager").GetComponent<CharacterManager>();

        _cutsceneManagerScript.InitRefs();
        _itemManagerScript.InitRefs();
        _characterManagerScript.InitRefs();

        _gameManagerScript.ShowPanelTitle();

    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
