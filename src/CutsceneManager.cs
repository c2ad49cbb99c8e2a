using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using System.Linq;

/// <summary>
/// Plays scripted cutscenes: picks a cutscene by id, then runs the events of each scene whose type
/// and hint count match, in order, pausing on text, waits and clicks.
/// </summary>
public class CutsceneManager : MonoBehaviour
{

	// Button variables
	const int _MINLETTERSPACING = 5;
	/// <summary>
	/// Letter spacing bounds used by ColorizeText; a text shorter than the minimum gets no colored
	/// letters.
	/// </summary>
	const int _MAXLETTERSPACING = 9;
	const float _MINIMUMWAITTIME = 0.2f;
	const float _TIMEPERLETTER = 0.01f;
	/// <summary>
	/// A voice blip plays once every this many revealed letters, so with 2 a 10-letter line plays 5
	/// blips.
	/// </summary>
	const int _LETTERSPERTEXTSOUND = 2;
	const float _TEXTSOUNDVOLUME = 0.2f;

	readonly System.Collections.Generic.Dictionary<string, string> _COLORPALETTE = new System.Collections.Generic.Dictionary<string, string>
		{
			{"default", "FFFFFF"},
			{"narrator", "D8D8D8"},
			{"ash", "B40000"},
			{"????", "383BAB"},
			{"shinya", "383BAB"},
			{"maiden", "DF7491"}
		};

	/// <summary>
	/// Keys are matched exactly against the event's character name, so case and accents must agree;
	/// a name missing here shows text with no blips.
	/// </summary>
	readonly System.Collections.Generic.Dictionary<string, string> _CHARACTERTEXTSOUND = new System.Collections.Generic.Dictionary<string, string>
		{
			{"narrador", "talkfx3"},
			{"smith", "talkfx2"},
			{"????", "talkfx2"},
			{"???", "talkfx5"},
			{"não importa", "talkfx5"},
			{"kato", "talkfx5"},
			{"maggie", "talkfx5"},
			{"lily", "talkfx5"},
			{"heather", "talkfx5"},
			{"burnett", "talkfx5"}
		};

	// Cutscene variables
	public bool _startCutscene = true; // Set this to true to test the cutscene in the PlayCutscene Scene, remember to set it back to false after testing
	/// <summary>
	/// Cleared by a click in Update; WriteDialogByLetter reads it to jump to the full text.
	/// </summary>
	bool _writingInProgress = true;
	bool hasTextChanged = false;
	string _nextCutsceneId = "";
	string _nextScene = "";

	// Text and sources
	public TextAsset [] _textSources;
	public GameObject _dialoguePanel;
	private Text _dialogText;
	private GameObject _textBox;
	private TMP_Text _tmpComponent;

	private GameObject _nameTextBox;
	private TMP_Text _tmpNameTextComp;
	// References to other objects
	private AudioPlayer _audioPlayer;
	private GameManager _gameManagerScript;
	private PlayerControl _playerControlScript;
	private CharacterManager _characterManager;


	public GameObject _screenCanvas;
	public GameObject _currentCutsceneImg;
	public GameObject _previousCutsceneImg;
	public GameObject _detailImg;
	public bool _callingNextDay = false;
	public CutsceneInstance _instanceList;

	void Awake()
	{
		// Adding this here in case we call this scene alone
		GameObject gameManager = GameObject.FindWithTag("GameManager");
		// Throws if no object is tagged GameManager, since the result of FindWithTag is used
		// unchecked.
		_gameManagerScript = gameManager.GetComponent<GameManager>();
		_characterManager = gameManager.GetComponent<CharacterManager>();
		_audioPlayer = GameObject.FindWithTag("GameManager").GetComponent<AudioPlayer>();
	}

	void Update()
	{
		// Only cuts the typing short; advancing past a finished line is handled by
		// WaitForButtonDown.
		if (Input.GetMouseButtonDown(0))
		{
			// The function will wait for a mouse click
			// The writing will still be in process
			// We exit the coroutine and show the whole text at once
			if (_writingInProgress)
			{
				_writingInProgress = false;
			}
		}
	}

	public void InitRefs()
	{
		if(GameObject.FindWithTag("DialoguePanel")){
			_dialoguePanel = GameObject.FindWithTag("DialoguePanel");
		}
		if (_dialoguePanel != null){
			_dialoguePanel.gameObject.SetActive(false);
		}
		GameObject gameManager = GameObject.FindWithTag("GameManager");
		_gameManagerScript = gameManager.GetComponent<GameManager>();
		// Needs an object tagged Player; the day 3 hint counters and FadeInPanel use this
		// reference.
		_playerControlScript = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
	}

    /// <summary>
    /// The caller must run this as a coroutine. Scenes play only when their _type equals _sceneType
    /// and their _hints equals _hints as strings.
    /// </summary>
    public IEnumerator PlayCutscene(string _cutsceneId, string _type, string _sceneType = "initialDialogue", string _hints = "0")
	{
		CutsceneObj cutsceneToBePlayed = null;

		// Dialogue and Title write into different text objects; any other type leaves the previous
		// _textBox and _tmpComponent in place.
		if (_type == "Dialogue") {
			// Pegar referências
			_dialoguePanel.SetActive(true);
			_textBox = GameObject.FindWithTag("DialogText");
			_tmpComponent = _textBox.GetComponent<TMP_Text>();

			_nameTextBox = GameObject.FindWithTag("CharacterName");
			_tmpNameTextComp = _nameTextBox.GetComponent<TMP_Text>();
		} else if (_type == "Title") {
			_textBox = GameObject.FindWithTag("TitleText");
			_tmpComponent = _textBox.GetComponent<TMP_Text>();
		}

		_gameManagerScript.SetCannotMovePlayer(true);
		_gameManagerScript.SetIsGameplayActive(false);

		string _lang = _gameManagerScript.GetLanguage();

		// Both languages load the first text source. Any other language leaves _instanceList as it
		// was, which is null on a first call.
		switch(_lang){
			case "en":
					_instanceList = CutsceneInstance.LoadFromText(_textSources[0].text);
					break;
			case "ptbr":
					_instanceList = CutsceneInstance.LoadFromText(_textSources[0].text);
					break;
			default:
					Debug.Log("Se você está vendo isso, alguém fez merda");
					break;
		}

		// Search on the list for the cutscene id
		Debug.Log("Cutscene ID: "+_cutsceneId);
		// FirstOrDefault gives the first cutscene with a matching id, so duplicate ids after the
		// first are never played.
		cutsceneToBePlayed = _instanceList._objList.Where(x => x._id.Equals(_cutsceneId)).FirstOrDefault();

		if (cutsceneToBePlayed == null) {
			Debug.Log("Cutscene with passed id not found!");
			yield break;
		}

		LoadCharacterSounds(cutsceneToBePlayed._characters);
		_nextCutsceneId = cutsceneToBePlayed._nextCutsceneId;
		_nextScene = cutsceneToBePlayed._nextScene;
		Debug.Log("Next Cutscene ID: "+_nextCutsceneId);
		Debug.Log("Next Scene: "+_nextScene);
		_callingNextDay = false;

		// These scene types ignore the hint count passed in and always match scenes with hints
		// "0".
		if (_sceneType == "initialDialogue" || _sceneType == "wrongAnswer" || _sceneType == "rightAnswer"){
			_hints = "0";
		}

		foreach (var scene in cutsceneToBePlayed._scene)
		{
			// A scene with no hints attribute counts as hint "0".
			scene._hints = scene._hints ?? "0";
			Debug.Log("Hints: "+scene._hints);
			Debug.Log("_sceneType: "+_sceneType);
			// All matching scenes play one after another, not only the first.
			if(scene._type == _sceneType && scene._hints == _hints){
				foreach(var evn in scene._event){
					switch(evn._type){
					case "image":
						DisplayImage(evn._imgLink, evn._fadeRate);
						break;
					case "imageBySteps":
						DisplayImageBySteps(evn._imgLink, evn._fadeRate, evn._steps);
						break;
					case "detailImage":
						DisplayDetailImage(evn._imgLink, evn._fadeRate);
						break;
					case "moveImage":
						MoveImageBox(evn._xCoord, evn._yCoord);
						break;
					case "scaleImage":
						ScaleImageBox(evn._xCoord, evn._yCoord);
						break;
					case "scaleDetailImage":
						ScaleDetailImageBox(evn._xCoord, evn._yCoord);
						break;
					case "fadeout":
						StartCoroutine(FadeOut(evn._fadeRate));
						break;
					case "fadeoutDetailImage":
						StartCoroutine(FadeOutDetail(evn._fadeRate));
						break;
					case "text":
						// Only text, hideText and wait events block the loop; image, fade and audio
						// events start and continue at once, overlapping what follows.
						yield return StartCoroutine(WriteDialogByLetter(evn._text, evn._character, evn._textSpeed));
						break;
					case "moveText":
						MoveTextBox(evn._xCoord, evn._yCoord);
						break;
					case "hideText":
						yield return StartCoroutine(FadeOutText(evn._fadeRate));
						break;
					case "bgm":
						ChangeBgm(evn._bgmSrc, evn._volume, evn._fade);
						break;
					case "bgmWithIntro":
						ChangeBgmWithIntro(evn._bgmSrc, evn._volume, evn._fade);
						break;
					case "audioClip":
						StartCoroutine(PlaySoundFx(evn._audioSrc, evn._audioDelay));
						break;
					case "cutBgm":
						StopMusic(evn._bgmSrc, evn._fade);
						break;
					case "cutSfx":
						StopSound(evn._audioSrc);
						break;
					case "wait":
						yield return new WaitForSeconds(evn._waitTime);
						break;
					case "nextCutscene":
						// CallNextCutscene stops all coroutines, this one included, so events
						// after it in the list never run.
						CallNextCutscene(_nextCutsceneId);
						break;
					case "nextScene":
						CallNextScene(_nextScene);
						break;
					case "fadeOutPanel":
						StartCoroutine(FadeOutPanel(evn._fadeRate));
						break;
					case "fadeInPanel":
						StartCoroutine(FadeInPanel(evn._fadeRate));
						// Marks the day change so the end of this cutscene does not give control
						// back to the player.
						_callingNextDay = true;
						break;
					case "nextDialog":
						_gameManagerScript.CallNextDialog();
						// Disabling this object stops its coroutines, so this cutscene ends here.
						this.gameObject.SetActive(false);
						break;
					case "showNpc":
						_characterManager.ShowCharacter();
						break;
					case "hideNpc":
						_characterManager.HideCharacter();
						break;
					case "switchMusic":
						StartCoroutine(SwitchMusic(evn._audioSrc, evn._bgmSrc));
						break;
					default:
						Debug.Log("Switch de eventos de cutscene deu ruim.");
						break;
					}

					// Any event can be followed by a wait for a click, applied after the event has
					// started or finished.
					if(evn._waitForInput){
						yield return StartCoroutine(WaitForButtonDown());
					}
				}
			}
		}

		// This part deals with the hints added and exclusive dialogues of D3
		if (_gameManagerScript._currentDay == 3 && _sceneType == "extraDialogue"){
			// On day 3 each extra or similar answer dialogue raises the counters, capped at 5 and
			// 4.
			if (_playerControlScript._hintsExtra < 5){
				_playerControlScript._hintsExtra += 1;
			}
			if (_playerControlScript._hintsSimilar < 4){
				_playerControlScript._hintsSimilar += 1;
			}
		}

		if (_gameManagerScript._currentDay == 3 && _sceneType == "similarAnswer"){
			if (_playerControlScript._hintsExtra < 5){
				_playerControlScript._hintsExtra += 1;
			}
			if (_playerControlScript._hintsSimilar < 4){
				_playerControlScript._hintsSimilar += 1;
			}
		}
		//Since the cutscene has ended, it means the text must be hidden now
		if (_type == "Dialogue" && !_callingNextDay)
		{
			// Skipped when a day change is pending, so the player stays locked during the
			// transition.
			_gameManagerScript.SetIsGameplayActive(true);
			_gameManagerScript.SetCannotMovePlayer(false);
			_gameManagerScript.SetShowingItem(false);
		}

		if (_type == "Dialogue")
		{
			_dialoguePanel.SetActive(false);
		}

		yield return null;
	}
 
	void DisplayImage(string _imageSrc, float _timer = 1f)
	{
		_currentCutsceneImg.GetComponent<Image>().sprite = Resources.Load(_imageSrc, typeof(Sprite)) as Sprite;
		StartCoroutine(FadeIn(_timer));
	}

	void DisplayImageBySteps(string _imageSrc, float _fadeTime, int _steps)
	{
		_currentCutsceneImg.GetComponent<Image>().sprite = Resources.Load(_imageSrc, typeof(Sprite)) as Sprite;
		StartCoroutine(FadeInBySteps(_fadeTime, _steps));
	}

	void DisplayDetailImage(string _imageSrc, float _timer = 1f)
	{
		_detailImg.GetComponent<Image>().sprite = Resources.Load(_imageSrc, typeof(Sprite)) as Sprite;
		StartCoroutine(FadeInDetail(_timer));
	}

	/// <summary>
	/// Raises alpha by _fadeRate per second, so a rate of 1 takes about 1 second and 0.5 about 2.
	/// Afterwards the new image is copied to the previous layer and the current layer goes back to
	/// transparent, ready for the next image.
	/// </summary>
	IEnumerator FadeIn(float _fadeRate = 1f){
		float targetAlpha = 1;

		Color curColor = _currentCutsceneImg.GetComponent<Image>().color;
		while(curColor.a < targetAlpha)
		{
			// Alpha can overshoot 1 on the last frame; Color does not clamp it.
			curColor.a += _fadeRate * Time.deltaTime;
			//sprite by reference, changing this one changes asset
			_currentCutsceneImg.GetComponent<Image>().color = curColor; 
			yield return null; 
		}
		
		// Texture Settings
		_previousCutsceneImg.GetComponent<RectTransform>().sizeDelta = _currentCutsceneImg.GetComponent<RectTransform>().sizeDelta;
		_previousCutsceneImg.GetComponent<RectTransform>().anchoredPosition = _currentCutsceneImg.GetComponent<RectTransform>().anchoredPosition;
		
		// _currentCutsceneImg will become the _previousCutsceneImg, so "reset" the _currentCutsceneImg
		_previousCutsceneImg.GetComponent<Image>().sprite = _currentCutsceneImg.GetComponent<Image>().sprite;
		_previousCutsceneImg.GetComponent<Image>().color = curColor;
		// Return the _currentCutsceneImg to 0 alpha
		curColor.a = 0;
		_currentCutsceneImg.GetComponent<Image>().color = curColor;
	}

	IEnumerator FadeInDetail(float _fadeRate = 1f){
		float targetAlpha = 1;

		Color curColor = _detailImg.GetComponent<Image>().color;
		while(curColor.a < targetAlpha)
		{
			curColor.a += _fadeRate * Time.deltaTime;
			//sprite by reference, changing this one changes asset
			_detailImg.GetComponent<Image>().color = curColor; 
			yield return null; 
		}
	}

	/// <summary>
	/// Alpha moves in discrete jumps: _fadeTime 2 with 4 steps raises alpha by 0.25 every 0.5
	/// seconds. _steps of 0 divides by zero.
	/// </summary>
	IEnumerator FadeInBySteps(float _fadeTime, int _steps){
		float _timeBetweenSteps = _fadeTime / _steps;
		float _incrementPerStep = 1f / _steps;

		Image _imgComponent = _currentCutsceneImg.GetComponent<Image>();

		Color curColor = _imgComponent.color;
		for(int i = 1; i <= _steps; i++){
			yield return new WaitForSeconds(_timeBetweenSteps);
			curColor.a = i * _incrementPerStep;
			_imgComponent.color = curColor; 
		}
		
		// _currentCutsceneImg will become the _previousCutsceneImg, so "reset" the _currentCutsceneImg
		_previousCutsceneImg.GetComponent<Image>().sprite = _currentCutsceneImg.GetComponent<Image>().sprite;
		_previousCutsceneImg.GetComponent<Image>().color = curColor;
		// Return the _currentCutsceneImg to 0 alpha
		curColor.a = 0;
		_currentCutsceneImg.GetComponent<Image>().color = curColor;
	}

	void ScaleImageBox(int _xCoord = 500, int _yCoord = 280){
		_currentCutsceneImg.GetComponent<RectTransform>().sizeDelta = new Vector2(_xCoord, _yCoord);
	}

	void ScaleDetailImageBox(int _xCoord = 50, int _yCoord = 50){
		_detailImg.GetComponent<RectTransform>().sizeDelta = new Vector2(_xCoord, _yCoord);
	}

	void MoveImageBox(int _xCoord = 0, int _yCoord = 38)
	{
		_currentCutsceneImg.GetComponent<RectTransform>().anchoredPosition = new Vector3(_xCoord, _yCoord, 0);
	}

	private IEnumerator FadeOut(float _fadeRate = 1f)
	{
		float targetAlpha = 0;
		
		// Uses the previous layer's alpha for both layers, so the current layer jumps to that
		// value at once.
		Color curColor = _previousCutsceneImg.GetComponent<Image>().color;
		
		while(curColor.a > targetAlpha)
		{
			curColor.a -= _fadeRate * Time.deltaTime;
			_previousCutsceneImg.GetComponent<Image>().color = curColor; 
			_currentCutsceneImg.GetComponent<Image>().color = curColor; 
			yield return null; 
		}
	}

	IEnumerator FadeOutDetail(float _fadeRate = 1f)
	{
		float targetAlpha = 0;

		Color curColor = _detailImg.GetComponent<Image>().color;
		
		while(curColor.a > targetAlpha)
		{
			curColor.a -= _fadeRate * Time.deltaTime;
			_detailImg.GetComponent<Image>().color = curColor; 
			yield return null; 
		}
	}

	void MoveTextBox(int _xCoord = 0, int _yCoord = -155)
	{
		_textBox.GetComponent<RectTransform>().anchoredPosition = new Vector3(_xCoord, _yCoord, 0);
	}

	private IEnumerator FadeOutText(float _fadeRate = 2.5f){
		float targetAlpha = 0;

		Color curColor = _tmpComponent.color;

		while(curColor.a > targetAlpha)
		{
			curColor.a -= _fadeRate * Time.deltaTime;
			_tmpComponent.color = curColor; 
			yield return null; 
		}

		// The text is cleared only after the fade, so the box is empty when the next text event
		// starts.
		_tmpComponent.text = "";
	}

	IEnumerator FadeOutPanel(float _fadeRate = 1f){
		float targetAlpha = 0;

		Color curColor = GetComponent<Image>().color;

		while(curColor.a > targetAlpha)
		{
			curColor.a -= _fadeRate * Time.deltaTime;
			GetComponent<Image>().color = curColor; 
			yield return null; 
		}
	}

	IEnumerator FadeInPanel(float _fadeRate = 1f){
		float targetAlpha = 1;

		_gameManagerScript._titlePanel.SetActive(true);
		Color curColor = _gameManagerScript._titlePanel.GetComponent<Image>().color;

		while(curColor.a < targetAlpha)
		{
			curColor.a += _fadeRate * Time.deltaTime;
			//sprite by reference, changing this one changes asset
			_gameManagerScript._titlePanel.GetComponent<Image>().color = curColor; 
			yield return null; 
		}
		
		// The day 3 hint counters reset only once the panel is fully opaque, just before the next
		// day is called.
		if(_gameManagerScript._currentDay == 3){
			_playerControlScript._hintsExtra = 0;
			_playerControlScript._hintsSimilar = 0;
		}
		
		_gameManagerScript.CallNextDay();
	}

	public void ChangeBgm(string _bgmName, float _volume, bool _fadeIn){
		_audioPlayer.SetBgmVolume(_volume);
		_audioPlayer.SetLoopBgm(true);
		StartCoroutine(_audioPlayer.PlayBgm(_bgmName, _fadeIn));
	}

	public void ChangeBgmWithIntro(string _bgmName, float _volume, bool _fadeIn){
		_audioPlayer.SetBgmVolume(_volume);
		_audioPlayer.SetLoopBgm(true);
		// Clips are expected at Music/<name>_intro and Music/<name>_loop inside Resources.
		AudioClip _bgmIntroClip = Resources.Load("Music/"+_bgmName+"_intro") as AudioClip;
		AudioClip _bgmLoopClip = Resources.Load("Music/"+_bgmName+"_loop") as AudioClip;
		_audioPlayer.AddNewClip(_bgmIntroClip);
		_audioPlayer.AddNewClip(_bgmLoopClip);
		StartCoroutine(_audioPlayer.PlayBgmWithIntro(_bgmName, _fadeIn));
	}

	private IEnumerator PlaySoundFx(string _soundName, int _interval){
		// Wait for the duration of the audio in milliseconds
		float _intervalInSeconds = (_interval / 1000f);
		yield return new WaitForSeconds(_intervalInSeconds);
		_audioPlayer.PlaySound(_soundName);
	}

	public void StopSound(string _soundClip){
		_audioPlayer.StopSound(_soundClip);
	}

	public void StopMusic(string _soundClip, bool _fadeOut){
		StartCoroutine(_audioPlayer.StopMusic(_soundClip, _fadeOut));
	}

	IEnumerator WaitForButtonDown()
	{
		// The duration for the text to show has been reached
		yield return new WaitForSeconds(_MINIMUMWAITTIME);

		// Wait for user input
		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}

		// Wait for physics update
		yield return new WaitForFixedUpdate();
	}

	/// <summary>
	/// Reveals one more letter each step. Steps take _textSpeed plus one frame, so the real speed
	/// depends on frame rate. The loop runs totalVisibleCharacters + 1 times so that the count 0 is
	/// shown too.
	/// </summary>
	IEnumerator WriteDialogByLetter(string text,string _character, float _textSpeed = _TIMEPERLETTER)
	{
		// Counts characters of the raw string, rich text tags included, while maxVisibleCharacters
		// counts only the rendered characters.
		int totalVisibleCharacters = text.Length;
	    int visibleCount = 0;
	    int _currSound = 0;

		// Change the transparency to visible
		_tmpComponent.ForceMeshUpdate(false, false);
		_audioPlayer?.SetSfxVolume(_TEXTSOUNDVOLUME);

		Debug.Log("_character = "+_character);
		TMP_TextInfo textInfo = _tmpComponent.textInfo;

		Color curColor = _tmpComponent.color;
		curColor.a = 1f;
		_tmpComponent.color = curColor;

		if (_tmpNameTextComp != null) {
			// Throws on an empty character name because First needs at least one character.
			_tmpNameTextComp.text = CutsceneManager.FirstCharToUpper(_character);
		}
		_tmpComponent.maxVisibleCharacters = 0;

		_tmpComponent.text = text;
		
		_writingInProgress = true;

		while (visibleCount <= totalVisibleCharacters)
		{
			// Wait for the text time to show prior showing the next letter
			yield return new WaitForSeconds(_textSpeed);
			Debug.Log("AAA");

			// If we want to skip parts of the text show the full thing
			if(_writingInProgress == false){
				// After a skip the loop still runs one more step before it ends.
				visibleCount = totalVisibleCharacters;
			}
		    _tmpComponent.maxVisibleCharacters = visibleCount;

			// Increment the letter count
			visibleCount += 1;

			// Increment the sound count to play the sound the proper amount of times to match _LETTERSPERTEXTSOUND
			_currSound++;
			if (_currSound == _LETTERSPERTEXTSOUND)
			{
				_currSound = 0;
				string _textSound;
				if (_CHARACTERTEXTSOUND.TryGetValue(_character, out _textSound))
				{
					Debug.Log(_textSound);
					_audioPlayer.PlaySound(_textSound);
				}
			}

			yield return null;
		}
		
		_writingInProgress = false;
	}

	/// <summary>
	/// Hands the voice blip of each listed character (comma-separated) that has one to the
	/// AudioPlayer, so WriteDialogByLetter can play it by name.
	/// </summary>
	void LoadCharacterSounds(string _characters)
	{
		foreach (string _name in (_characters ?? "").Split(','))
		{
			string _textSound;
			if (_CHARACTERTEXTSOUND.TryGetValue(_name.Trim(), out _textSound))
			{
				_audioPlayer.AddNewClip(Resources.Load("Sounds/" + _textSound) as AudioClip);
			}
		}
	}

	/// <summary>
	/// Colors every Nth letter, N picked at random between the spacing bounds, with the upper bound
	/// exclusive. Remaining letters fewer than the minimum stay plain. For "Hello world!" (12
	/// chars) with N=6 the 6th letter is colored, and with N=5 from the remaining 6 the 11th is
	/// colored, then "!" is left plain.
	/// </summary>
	string ColorizeText(string _baseText, string _color)
	{
		string _finalText = "";
		int _stringLength = _baseText.Length;
		int _remainingCharacters = _stringLength;

		int _pastCharCount = 0;
		int _currCharCount = 0;
		int _charToPaint = 0;

		while(_remainingCharacters >= _MINLETTERSPACING)
		{
			// We set the number of characters to be painted
			if(_remainingCharacters > _MAXLETTERSPACING){
				_charToPaint = UnityEngine.Random.Range(_MINLETTERSPACING, _MAXLETTERSPACING);
			}
			else{
				// Range's upper bound is exclusive for ints, so when exactly 5 remain this gives
				// 5.
				_charToPaint = UnityEngine.Random.Range(_MINLETTERSPACING, _remainingCharacters);
			}

			// We increase the count of already read characters
			_currCharCount += _charToPaint;

			// We subtract the already checked character count
			_remainingCharacters = _stringLength - _currCharCount;
			// We reassemble the string with the painted char, if this char is a space it won't count
			_finalText += _baseText.Substring(_pastCharCount, (_currCharCount - _pastCharCount - 1)) + "<color=#" + _color + ">" + _baseText[_currCharCount-1].ToString() + "</color>";
			
			// We set the last read char as the first char painted 
			_pastCharCount = _currCharCount;
		}


		// We add the remaining characters that were not read since it was a smaller count then the minimum character spacing 
		_finalText += _baseText.Substring(_currCharCount, _remainingCharacters);
		return _finalText;
	}

	void CallNextCutscene(string _cutsceneId)
	{
		if (_audioPlayer._bgmSource.isPlaying)
			_audioPlayer._bgmSource.Stop();
		if (_audioPlayer._bgmSourceIntro.isPlaying)
			_audioPlayer._bgmSourceIntro.Stop();
		// Stops this object's coroutines, including the running PlayCutscene and fades, before the
		// new cutscene starts.
		StopAllCoroutines();
		StartCoroutine(PlayCutscene(_cutsceneId, "Dialogue"));
	}

	void CallNextScene(string _nextScene){
		if (_audioPlayer._bgmSource.isPlaying)
			_audioPlayer._bgmSource.Stop();
		if (_audioPlayer._bgmSourceIntro.isPlaying)
			_audioPlayer._bgmSourceIntro.Stop();
		StopAllCoroutines();
		_gameManagerScript.StartGamePlay();
	}

	public static string FirstCharToUpper(string input)
	{
		char _firstChar = input.First();
		string _upperCaseFirst = _firstChar.ToString().ToUpper();
		return _upperCaseFirst + input.Substring(1);
	}

	/// <summary>
	/// Calls a public method by name from a string such as "Name(1.5,'x')". Numeric arguments
	/// become floats and the rest stay strings. Quotes become double quotes and are not removed.
	/// </summary>
	public void CallFunction(string _functionName)
	{
        // Variables for the parameters
        object[] parameters = new object[0];
        object[] _stringParams = new object[0];

        // Gets the type of our class
        System.Type thisType = this.GetType();

		//We create a float to get the result of float.TryParse because this function expects a float.
		float resultArg = 0f;

		// This checks if there are parameters
		// If so, it split them and add them to a string array
		// After that it changes the parameters to be sent to the function
		// variable to what the function called expects (since the JSON doesn't have types)
		if(_functionName.Where(f => f == '(').Count() >= 1)
		{
			string _parameters = _functionName.Substring(_functionName.IndexOf("("), _functionName.Length - _functionName.IndexOf("(")).Replace("(", "").Replace(")", "").Replace("'", "\"");
			_functionName = _functionName.Substring(0, _functionName.IndexOf("("));

			parameters = new object[_parameters.Count(f => f == ',') + 1];

			_stringParams = _parameters.Split(',');
			
			for(int i = 0; i < _stringParams.Length; i++){
				if(float.TryParse(_stringParams[i].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out resultArg)){
					parameters[i] = resultArg;
				}
				else{
					parameters[i] = _stringParams[i];
				}
			}
		}

        // Gets method by name and invoke it with the parameter array
        thisType.GetMethod(_functionName).Invoke(this, parameters);
    }

	private IEnumerator SwitchMusic(string _from, string _to){
		StartCoroutine(_audioPlayer.StopMusic(_from, true));
		// Waits 2.1 seconds for the old track's fade-out to finish before the new one fades in.
		yield return new WaitForSeconds(2.1f);
		StartCoroutine(_audioPlayer.PlayBgm(_to, true));
	}
}
