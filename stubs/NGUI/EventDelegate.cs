// Working replacement for NGUI's EventDelegate (NGUI itself can't be had here): the members that
// the game's scripts and the popup call.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var del in list.ToArray())
            del.mCallback();
    }
}
