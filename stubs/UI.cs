// Stand-in for the Unity engine, not Unity itself: events, UI, TextMeshPro, event triggers and
// scene loading, with only the members that src/ and the host call.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	/// <summary>
	/// ForceMeshUpdate has an empty body in this stub, so textInfo is never filled in. In
	/// TextMeshPro this call regenerates the mesh and populates textInfo.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> _calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => _calls.Add(call);
		public void Invoke() { foreach (var call in _calls.ToArray()) call(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => _calls.Add(call);
		public void Invoke(T0 arg0) { foreach (var call in _calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerEnter, PointerExit, Select }

	public class BaseEventData { }

	public class EventTrigger : MonoBehaviour
	{
		public List<Entry> triggers = new List<Entry>();

		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}

namespace TMPro
{
	public class TMP_TextInfo { }

	public class TMP_Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int maxVisibleCharacters = 99999;
		public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

		/// <summary>
		/// ForceMeshUpdate has an empty body in this stub, so textInfo is never filled in. In
		/// TextMeshPro this call regenerates the mesh and populates textInfo.
		/// </summary>
		public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
	}
}
