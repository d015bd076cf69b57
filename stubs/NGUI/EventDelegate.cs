// Stand-in for NGUI (a paid Unity package): EventDelegate, the inspector's On Click / On Change lists.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();
	Callback call;

	public EventDelegate(Callback call) { this.call = call; }

	public void Execute() { call(); }

	/// <summary>
	/// A null list throws here; NGUI skips it.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		for(int i = 0; i < list.Count; i++) list[i].Execute();
	}
}
