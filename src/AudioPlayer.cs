using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the clips of _clips by name: music on _bgmSource (after an intro on _bgmSourceIntro when
/// asked) and each sound on an AudioSource of its own. Fades take _FADETIME, less than the 2.1
/// seconds that SwitchMusic waits.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    const float _FADETIME = 2f;

    public AudioSource _bgmSource;
    public AudioSource _bgmSourceIntro;
    public List<AudioClip> _clips = new List<AudioClip>();

    float _bgmVolume = 1f;
    float _sfxVolume = 1f;
    bool _loopBgm = true;
    readonly Dictionary<string, AudioSource> _sfxSources = new Dictionary<string, AudioSource>();

    AudioClip FindClip(string _name)
    {
        return _clips.FirstOrDefault(c => c != null && c.name == _name);
    }

    public IEnumerator PlayBgm(string _name, bool _fadeIn)
    {
        _bgmSource.clip = FindClip(_name);
        _bgmSource.loop = _loopBgm;
        _bgmSource.Play();
        for (float t = 0; _fadeIn && t < _FADETIME; t += Time.deltaTime)
        {
            _bgmSource.volume = _bgmVolume * t / _FADETIME;
            yield return null;
        }
        _bgmSource.volume = _bgmVolume;
    }

    /// <summary>
    /// Plays <name>_intro once, then <name>_loop looping, unless the intro is stopped first.
    /// </summary>
    public IEnumerator PlayBgmWithIntro(string _name, bool _fadeIn)
    {
        AudioClip _intro = FindClip(_name + "_intro");
        _bgmSourceIntro.clip = _intro;
        _bgmSourceIntro.loop = false;
        _bgmSourceIntro.volume = _fadeIn ? 0f : _bgmVolume;
        _bgmSourceIntro.Play();
        float _end = Time.time + (_intro != null ? _intro.length : 0f);
        while (Time.time < _end)
        {
            if (!_bgmSourceIntro.isPlaying || _bgmSourceIntro.clip != _intro)
            {
                yield break;
            }
            if (_fadeIn)
            {
                _bgmSourceIntro.volume = Mathf.Clamp(_bgmSourceIntro.volume + _bgmVolume * Time.deltaTime / _FADETIME, 0f, _bgmVolume);
            }
            yield return null;
        }
        _bgmSource.clip = FindClip(_name + "_loop");
        _bgmSource.loop = true;
        _bgmSource.volume = _bgmVolume;
        _bgmSource.Play();
    }

    /// <summary>
    /// Stops the music sources playing a clip whose name starts with _name, fading them out first
    /// when asked; a source that has moved on to another clip meanwhile is left alone.
    /// </summary>
    public IEnumerator StopMusic(string _name, bool _fadeOut)
    {
        Dictionary<AudioSource, AudioClip> _playing = new[] { _bgmSource, _bgmSourceIntro }
            .Where(s => s.isPlaying && s.clip.name.StartsWith(_name)).ToDictionary(s => s, s => s.clip);
        for (float t = 0; _fadeOut && t < _FADETIME; t += Time.deltaTime)
        {
            foreach (AudioSource s in _playing.Keys.Where(s => s.clip == _playing[s]))
            {
                s.volume = _bgmVolume * (1 - t / _FADETIME);
            }
            yield return null;
        }
        foreach (AudioSource s in _playing.Keys.Where(s => s.clip == _playing[s]))
        {
            s.Stop();
        }
    }

    public void PlaySound(string _name)
    {
        AudioSource _source;
        if (!_sfxSources.TryGetValue(_name, out _source))
        {
            _source = gameObject.AddComponent<AudioSource>();
            _sfxSources[_name] = _source;
        }
        _source.clip = FindClip(_name);
        _source.volume = _sfxVolume;
        _source.Play();
    }

    public void StopSound(string _name)
    {
        AudioSource _source;
        if (_sfxSources.TryGetValue(_name, out _source))
        {
            _source.Stop();
        }
    }

    public void SetBgmVolume(float _volume)
    {
        _bgmVolume = _volume;
        _bgmSource.volume = _volume;
        _bgmSourceIntro.volume = _volume;
    }

    public void SetSfxVolume(float _volume)
    {
        _sfxVolume = _volume;
    }

    public void SetLoopBgm(bool _loop)
    {
        _loopBgm = _loop;
    }

    public void AddNewClip(AudioClip _clip)
    {
        if (_clip != null && !_clips.Contains(_clip))
        {
            _clips.Add(_clip);
        }
    }
}
