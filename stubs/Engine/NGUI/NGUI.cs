// Stand-in for NGUI 2's widgets and helpers: they hold what the scripts set (text, sprite name,
// atlas, fill, colour) and draw nothing. UIGrid lays its children out, UIPopupList sends its
// message when an item is chosen, TweenColor moves a widget's colour over its duration.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour { }

public class UIDraggablePanel : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	public string text = "";
}

/// <summary>Lays the active children out in rows of maxPerLine (one row when 0), sorted by name when asked.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool repositionNow;

	public void Reposition()
	{
		var children = transform.children.Where(t => t.gameObject.activeSelf).ToList();
		if (sorted) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			children[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, children[i].localPosition.z);
		}
		repositionNow = false;
	}

	void Update() { if (repositionNow) Reposition(); }
}

/// <summary>Choosing an item sends functionName, with the item, to eventReceiver.</summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string selection_;

	public string selection
	{
		get { return selection_; }
		set
		{
			if (selection_ == value) return;
			selection_ = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	Color? mColor;

	public Color defaultColor
	{
		get
		{
			if (mColor == null) { var w = tweenTarget == null ? null : tweenTarget.GetComponent<UIWidget>(); mColor = w == null ? Color.white : w.color; }
			return mColor.Value;
		}
		set { mColor = value; }
	}

	protected virtual void OnEnable() { if (tweenTarget != null) TweenColor.Begin(tweenTarget, 0.15f, defaultColor); }
	protected virtual void OnHover(bool isOver) { if (tweenTarget != null) TweenColor.Begin(tweenTarget, 0.15f, isOver ? hover : defaultColor); }
	protected virtual void OnPress(bool isPressed) { if (tweenTarget != null) TweenColor.Begin(tweenTarget, 0.15f, isPressed ? pressed : defaultColor); }
}

public class TweenColor : MonoBehaviour
{
	public Color color;
	public float duration;
	Color from;
	float elapsed;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
		var w = go.GetComponent<UIWidget>();
		tween.from = w == null ? color : w.color;
		tween.color = color;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		var w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, color, duration <= 0 ? 1 : elapsed / duration);
		if (elapsed >= duration) enabled = false;
	}
}

/// <summary>Keeps the current language among the language files it was given.</summary>
public class Localization : MonoBehaviour
{
	public static Localization instance { get; private set; }
	public TextAsset[] languages;
	public string startingLanguage;
	string current;

	public string currentLanguage
	{
		get { return current ?? startingLanguage; }
		// Only records the name, and only when one of the given language files has that name;
		// NGUI's Localization also loads that file's text.
		set { if (languages != null && languages.Any(l => l != null && l.name == value)) current = value; }
	}

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }
}

public static class NGUITools
{
	public static AudioClip lastSound;
	/// <summary>
	/// Only records the clip; NGUI plays it through an AudioSource, which never happens in this
	/// stub.
	/// </summary>
	public static void PlaySound(AudioClip clip) { lastSound = clip; }
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
