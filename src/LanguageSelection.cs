using UnityEngine;

/// <summary>
/// Example script showing how to create a localized language selection list.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();

		mList.eventReceiver = gameObject;
		// The popup sends OnLanguageSelection by name through SendMessage, so the method name must
		// stay.
		mList.functionName = "OnLanguageSelection";
	}

	/// <summary>
	/// Update the list of languages.
	/// </summary>

	void UpdateList()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset ta = Localization.instance.languages[i];
				// Null assets are skipped, so list positions may differ from language array
				// indices.
				if (ta != null) mList.items.Add(ta.name);
			}

			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Language selection event, sent by SendMessage().
	/// </summary>

	void OnLanguageSelection(string language)
	{
		if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language;
		}
	}
}
