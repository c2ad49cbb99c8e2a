using UnityEngine;

public class Panel : MonoBehaviour
{
    GameManager _gameManagerScript;
    ItemManager _itemManagerScript;

    private void Awake()
    {
        _gameManagerScript = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _itemManagerScript = GameObject.FindWithTag("GameManager").GetComponent<ItemManager>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClosePanel()
    {
        // Hides the child "ShowItem" as well as the panel itself, then lets the player move again.
        transform.Find("ShowItem").gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        _gameManagerScript.SetCannotMovePlayer(false);
        _itemManagerScript.SetActiveItemPanel(null);
    }
}
