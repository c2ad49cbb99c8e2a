/*
 * Moves the player character toward a clicked point, or toward targets set by items, objects and
 * characters, and keeps it inside the camera view. Update turns left clicks into a free-walk
 * target unless a scripted walk is under way. FixedUpdate steps toward _target, sets the Front,
 * Back and Walk animator flags and flips the sprite by direction, then clamps the position.
 * MovePlayerToObject, MovePlayerToNpc and ShowItem set a target plus a flag, and the trigger
 * callbacks finish the walk on arrival. Arrival either enables the show-item button, grades the
 * item through ItemManager.CheckItem and plays its cutscene, or plays the extra hint dialogue.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// _speed is in world units per second and is scaled by Time.deltaTime in FixedUpdate.
    /// </summary>
    public float _speed = 1.5f, _maxDistance = 5;

    Vector2 _target, _targetItem;
    public bool _move;

    /// <summary>
    /// World-space corners of the camera view, taken once in Start and used by the clamp in
    /// FixedUpdate.
    /// </summary>
    Vector3 minScreenBounds, maxScreenBounds;

    Animator _anim;

    Vector2 _oldPlayerPosition, _playerPosition;

    bool _isTouching;

    GameManager _gameManagerScript;
    ItemManager _itemManagerScript;
    CutsceneManager _cutsceneManagerScript;

    GameObject _playerPosDialog, _intObject;
    /// <summary>
    /// Each flag marks a scripted walk: to the dialogue spot to show an item, to an interactive
    /// object's stand point, or to the character's stand point. While any of them is set, clicks do
    /// not change the target.
    /// </summary>
    bool _startItemDialog, _interactiveObjectClicked, _npcClicked;

    string _playerPosObjName;
    string _sceneType;

    /// <summary>
    /// Passed as text to PlayCutscene as the hint value for the extra dialogue and the graded
    /// dialogue.
    /// </summary>
    public int _hintsExtra, _hintsSimilar;
    // Use this for initialization
    void Start()
    {
        // Screen corners (0,0) and (width,height) map to the bottom-left and top-right of the
        // visible world area.
        minScreenBounds = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        maxScreenBounds = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        _anim = GetComponent<Animator>();
        _playerPosition = transform.position;

        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _itemManagerScript = GameObject.FindWithTag("GameManager").GetComponent<ItemManager>();
        _cutsceneManagerScript = GameObject.FindWithTag("GameManager").GetComponent<CutsceneManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // While walking to an interactive object, the character or the dialogue spot, mouse clicks
        // do not change the target that the click handler set; movement simply continues.
        if (!_interactiveObjectClicked && !_npcClicked && !_startItemDialog)
        {
            if (Input.GetMouseButtonDown(0) && !_gameManagerScript._cannotMovePlayer)
            {
                // The raycast only logs the tag under the cursor; the walk target is the raw click
                // point whatever was hit.
                RaycastHit2D _hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (_hit.collider != null)
                {
                    Debug.Log("Tag: " + _hit.collider.tag);
                }

                _target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _move = true;
                _anim.SetBool("Walk", true);
            }
        }
        else
        {
            // Scripted walks set _move again every frame, so a stop elsewhere lasts at most one
            // frame.
            _move = true;
        }
    }

    private void FixedUpdate()
    {
        // Movement also pauses while _cannotMovePlayer is set, but the target is kept.
        if (_move && !_gameManagerScript._cannotMovePlayer)
        {
            _oldPlayerPosition = transform.position;
            // With _speed 1.5 and a 0.02 s fixed step, the player moves at most 0.03 units per
            // step and lands exactly on the target once it is closer than that.
            transform.position = Vector2.MoveTowards(transform.position, _target, _speed * Time.deltaTime);
            _playerPosition = transform.position;

            // Moving up selects the Back pose and moving down selects Front; when y is equal, both
            // flags keep their values.
            if (_oldPlayerPosition.y < _target.y)
            {
                _anim.SetBool("Back", true);
                _anim.SetBool("Front", false);
            }
            else if (_oldPlayerPosition.y > _target.y)
            {
                _anim.SetBool("Front", true);
                _anim.SetBool("Back", false);
            }

            FlipSprite();


            // Exact equality holds because MoveTowards returns the target itself on the final
            // step. _move stays true, so later steps just hold position.
            if ((Vector2)transform.position == _target)
            {
                _anim.SetBool("Front", false);
                _anim.SetBool("Back", false);
                _anim.SetBool("Walk", false);
            }
        }

        // Keeps a 0.5 unit margin on every side. For a view spanning x from -8 to 8, x stays
        // within -7.5 to 7.5. The clamp runs even when the player is not moving.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minScreenBounds.x + 0.5f, maxScreenBounds.x - 0.5f), Mathf.Clamp(transform.position.y, minScreenBounds.y + 0.5f, maxScreenBounds.y - 0.5f), transform.position.z);
    }

    public void FlipSprite()
    {
        // Heading right sets flipX and heading left clears it; when x is equal, the Walk flag is
        // cleared.
        if (_oldPlayerPosition.x < _target.x)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            _anim.SetBool("Walk", true);
        }
        else if (_oldPlayerPosition.x > _target.x)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            _anim.SetBool("Walk", true);
        }
        else
        {
            _anim.SetBool("Walk", false);
        }
    }

    public void ShowItem()
    {
        // Starts the walk to the dialogue spot where the selected item is graded. The description
        // is hidden and _showingItem is set, so items ignore the mouse on the way.
        _startItemDialog = true;
        _itemManagerScript.DisableShowItemButton();
        _itemManagerScript.HideItemDescription();
        _gameManagerScript.SetShowingItem(true);


        _playerPosDialog = GameObject.FindGameObjectWithTag("PlayerPosDialog");

        _target = _playerPosDialog.transform.position;
        _gameManagerScript.SetCannotMovePlayer(false);
        _move = true;
    }

    public void MovePlayerToObject(GameObject _intObject, Vector2 _newPlayerPos, bool _interactiveObjectClicked, string _playerPosObjName)
    {
        // Only sets the target. Update sees _interactiveObjectClicked and keeps _move on, and
        // arrival is matched by the stand point's name.
        _gameManagerScript.SetCannotMovePlayer(false);
        _itemManagerScript.DisableShowItemButton();

        this._intObject = _intObject;
        this._interactiveObjectClicked = _interactiveObjectClicked;


        _target = _newPlayerPos;
        this._playerPosObjName = _playerPosObjName;
    }

    public void MovePlayerToNpc(Vector2 _newPlayerPos, bool _npcClicked)
    {
        // With an item already selected, clicking the character shows that item instead of
        // starting the hint dialogue.
        if (_itemManagerScript._selectedItemId != null)
        {
            ShowItem();
            return;
        }

        this._npcClicked = _npcClicked;

        _target = _newPlayerPos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        // Reaching the dialogue spot while showing an item lets CheckItem's key name the cutscene
        // scene, with _hintsSimilar as the hint value.
        if (collision.CompareTag("PlayerPosDialog") && _startItemDialog)
        {
            _anim.SetBool("Front", true);
            _anim.SetBool("Back", false);


            _sceneType = _itemManagerScript.CheckItem();

            // Only a right answer keeps the selected id and description; other answers clear them,
            // so a new item must be chosen.
            if (_sceneType == "similarAnswer" || _sceneType == "wrongAnswer")
            {
                _itemManagerScript.SetSelectedItemId(null);
                _itemManagerScript.SetSelectedItemDescription(null);
            }

            // Started on the CutsceneManager, so the coroutine belongs to that component rather
            // than to the player.
            _cutsceneManagerScript.StartCoroutine(_cutsceneManagerScript.PlayCutscene(_gameManagerScript._currentDay.ToString(), "Dialogue", _sceneType, _hintsSimilar.ToString()));

            _move = false;
            _startItemDialog = false;
            // Leaves item hovers, item clicks and character clicks blocked until _isGameplayActive
            // is set true again.
            _gameManagerScript.SetIsGameplayActive(false);

            _anim.SetBool("Walk", false);
        }
        else if (collision.CompareTag("InteractivePos") && _interactiveObjectClicked && collision.gameObject.name == _playerPosObjName)
        {
            // Handles arrival at the chosen object's stand point; the name check ignores other
            // InteractivePos triggers crossed on the way.
            _interactiveObjectClicked = false;
            _gameManagerScript.SetCannotMovePlayer(false);
            _itemManagerScript.EnableShowItemButton();
            _move = false;
            _anim.SetBool("Walk", false);

        }
        else if (collision.CompareTag("PlayerPosDialog") && _npcClicked)
        {
            // The extra dialogue uses _hintsExtra, and it locks movement as well as gameplay.
            StartCoroutine(_cutsceneManagerScript.PlayCutscene(_gameManagerScript._currentDay.ToString(), "Dialogue", "extraDialogue", _hintsExtra.ToString()));
            _npcClicked = false;
            _anim.SetBool("Walk", false);
            _gameManagerScript.SetCannotMovePlayer(true);
            _gameManagerScript.SetIsGameplayActive(false);
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // Repeats the Enter checks for a player already inside the trigger when the walk starts,
        // since Enter does not fire again for that stay.
        if (collision.CompareTag("InteractivePos") && _interactiveObjectClicked && collision.gameObject.name == _playerPosObjName)
        {
            _interactiveObjectClicked = false;
            _gameManagerScript.SetCannotMovePlayer(false);
            _itemManagerScript.EnableShowItemButton();
            _move = false;
            _anim.SetBool("Walk", false);
        }
        else if (collision.CompareTag("PlayerPosDialog") && _npcClicked)
        {
            StartCoroutine(_cutsceneManagerScript.PlayCutscene(_gameManagerScript._currentDay.ToString(), "Dialogue", "extraDialogue", _hintsExtra.ToString()));
            _npcClicked = false;
            _anim.SetBool("Walk", false);
            _gameManagerScript.SetCannotMovePlayer(true);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Hitting a background collider ends a free walk but not a scripted one, which Update
        // keeps moving.
        if (collision.gameObject.CompareTag("BgCollision"))
        {
            if (!_startItemDialog && !_interactiveObjectClicked && !_npcClicked)
            {
                _move = false;
                _anim.SetBool("Walk", false);
            }
        }
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("BgCollision"))
        {
            if (!_startItemDialog && !_interactiveObjectClicked && !_npcClicked)
            {
                // While the player is pressed against the background, only the Walk flag is kept
                // off; _move stays as Enter left it.
                _anim.SetBool("Walk", false);
            }
        }
    }

}
