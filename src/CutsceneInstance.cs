/*
 * Reads a cutscene collection from XML, either from a file path or from a string, using the same
 * serializer setup for both.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("CutsceneCollection")]
public class CutsceneInstance : ScriptableObject
{
    /// <summary>
    /// Expects a Cutscenes element holding Day elements, each deserialized as a CutsceneObj.
    /// </summary>
    [XmlArray("Cutscenes")]
    [XmlArrayItem("Day")]
    public CutsceneObj[] _objList;

    // Start is called before the first frame update
    void Start()
    {
    }

    public static CutsceneInstance Load(string path)
    {
        var serializer = new XmlSerializer(typeof(CutsceneInstance));
        Debug.Log("Path: " + path);
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            // The using block closes the file after deserializing, and "as" returns null if the
            // result is not a CutsceneInstance.
            return serializer.Deserialize(stream) as CutsceneInstance;
        }
    }

    public static CutsceneInstance LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(CutsceneInstance));
        return serializer.Deserialize(new StringReader(text)) as CutsceneInstance;
    }
}
