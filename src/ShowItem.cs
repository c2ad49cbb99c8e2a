using UnityEngine;

/// <summary>
/// Only writes debug messages.
/// </summary>
public class ShowItem : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DoSomething()
    {
        Debug.Log("TEST2");
    }

    public void OnMouseOver()
    {
        Debug.Log("TEST");
    }
}
