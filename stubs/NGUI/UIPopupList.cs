// Working replacement for NGUI's UIPopupList (NGUI itself can't be had here): the members that the
// game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary> The list whose value is changing, while onChange runs. </summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string mSelectedItem;

    /// <summary> Setting it raises onChange with current set to this list. </summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
