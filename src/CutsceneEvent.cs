/*
 * Holds one cutscene step whose fields are filled by XmlSerializer from the XML attributes named
 * on each field. An attribute missing from the XML leaves the field's initializer in place, so
 * character is "default", textSpeed 0.02, volume and fadeRate 1, and fade and waitForInput true.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CutsceneEvent : ScriptableObject
{
    [XmlAttribute("type")]
    public string _type;
    [XmlAttribute("character")]
    public string _character = "default";
    [XmlAttribute("img")]
    public string _imgLink;
    [XmlAttribute("xCoord")]
    public int _xCoord;
    [XmlAttribute("yCoord")]
    public int _yCoord;
    [XmlAttribute("text")]
    public string _text;
    [XmlAttribute("textSpeed")]
    public float _textSpeed = 0.02f;
    [XmlAttribute("audioSrc")]
    public string _audioSrc;
    [XmlAttribute("bgmSrc")]
    public string _bgmSrc;
    [XmlAttribute("volume")]
    public float _volume = 1;
    [XmlAttribute("fade")]
    public bool _fade = true;
    [XmlAttribute("fadeRate")]
    public float _fadeRate = 1;
    [XmlAttribute("audioDelay")]
    public int _audioDelay;
    [XmlAttribute("audioLoop")]
    public bool _audioLoop;
    [XmlAttribute("steps")]
    public int _steps;
    [XmlAttribute("waitTime")]
    public float _waitTime;
    [XmlAttribute("waitForInput")]
    public bool _waitForInput = true;
}
