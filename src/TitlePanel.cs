using UnityEngine;

/// <summary>
/// Currently holds no behaviour of its own.
/// </summary>
public class TitlePanel : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
