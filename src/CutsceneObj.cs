/*
 * Maps one cutscene onto XML: its id, comma-separated character names, next cutscene id and next
 * scene, and the Scene elements it plays.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CutsceneObj : ScriptableObject
{
    [XmlAttribute("id")]
    public string _id;

    [XmlAttribute("characters")]
    public string _characters;

    [XmlAttribute("nextCutsceneId")]
    public string _nextCutsceneId;

    [XmlAttribute("nextScene")]
    public string _nextScene;

    [XmlElement("Scene")]
    public Scene[] _scene;
}
