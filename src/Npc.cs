/*
 * Makes a character clickable. Hovering shows an outline sprite, and a left click during gameplay
 * asks PlayerControl to walk to the character's stand point. There the player either shows the
 * selected item or starts the extra hint dialogue.
 */
using UnityEngine;

public class Npc : MonoBehaviour
{
    public int _hints = -1;

    GameManager _gameManagerScript;
    PlayerControl _playerControlScript;
    public GameObject _playerPosition, _npcOutline;

    // Use this for initialization
    void Start()
    {
        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _playerControlScript = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseOver()
    {
        _npcOutline.GetComponent<SpriteRenderer>().enabled = true;
    }

    void OnMouseExit()
    {
        _npcOutline.GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnMouseDown()
    {
        if (Input.GetMouseButtonDown(0) && _gameManagerScript._isGameplayActive)
        {
            _playerControlScript.MovePlayerToNpc(_playerPosition.transform.position, true);
        }
    }

}
