/*
 * Maps one Scene XML element to a ScriptableObject, keeping its type and hints attributes and its
 * Event children.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("Scene")]
public class Scene : ScriptableObject
{
    [XmlAttribute("type")]
    public string _type;
    [XmlAttribute("hints")]
    public string _hints;
    [XmlElement("Event")]
    public CutsceneEvent[] _event;
}
