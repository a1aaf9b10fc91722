using UnityEngine;

/// <summary>
/// Changes the language used by Localization to the one specified by the attached UIPopupList.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		if (Localization.knownLanguages != null)
		{
			// Items are replaced only when languages are known, but the change handler is
			// registered either way.
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// current is the popup list that raised this change.
	/// </summary>
	void OnChange () { Localization.language = UIPopupList.current.value; }
}
