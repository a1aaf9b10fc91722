using UnityEngine;

/// <summary>
/// Simple example script of how a button can be used to toggle the visibility of a widget.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	/// <summary>
	/// Applied as-is on every click, so this sets the state rather than toggling it.
	/// </summary>
	public bool state = true;

	void OnClick ()
	{
		if (target != null)
		NGUITools.SetActive(target, state);
	}
}
