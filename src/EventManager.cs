/*
 * Keeps a running integer total per named event in a lazily created dictionary, reached through a
 * static instance that the first awakened object claims. Callers record events by enum or by
 * string through SetEventOccurred, which passes them to ProcessEvent to add to or overwrite the
 * total and then tell OnEventAdded subscribers the new total. GetDataToSave and SetSavedData turn
 * the totals into a JSON object and back, and loading replaces every current total.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public EventAddedDelegate OnEventAdded;
	public delegate void EventAddedDelegate(string eventName, int totalAmount);
	
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own game object, so
	/// Instance keeps pointing at the first one.
	/// </summary>
	static private bool created = false;
	static EventManager m_Singleton	= null;
	
	//internal 
	Dictionary<string, int> eventDict;
	bool _active;
	
	public static EventManager Instance
	{ 
		get { return m_Singleton; }
	}
	/*
	 * Awake is always called before any Start functions 
	 * This allows to instantiate variables, before anything else
	 * starts happening
	 */
	protected void Awake()
	{
		if (!created)
		{
			m_Singleton = this;
			created = true;
		}
		else
		{
			Destroy(this.transform.gameObject);
		}
	}
	
	/// <summary>
	/// Creates the dictionary on first use, so reads and writes work before any saved data has been
	/// loaded.
	/// </summary>
	private Dictionary<string, int> EventDict
	{
		get
		{
			if(eventDict == null)
			{
				eventDict = new Dictionary<string, int>();
			}
			return eventDict;
		}
	}

	public void Activate(bool active_)
	{
		_active = active_;	
	}
	//  ================================================================================
	//  get amount
	//  ================================================================================
	public int GetTotalEventAmount(EventTypes eventName)
	{
		return GetTotalEventAmount(eventName.ToString());
	}

	public void SetEventOccurred(EventTypes eventName, int amount, bool toAdd=true, bool triggerEvent=true)
	{
		// Events passed as an enum are dropped until Activate(true) is called; the string overload
		// below has no such check.
		if(!_active) return;
		
		ProcessEvent(eventName.ToString(), amount, toAdd, triggerEvent);
	}
	//  ================================================================================
	//  get amount
	//  ================================================================================
	public int GetTotalEventAmount(string eventName)
	{
		if(!EventDict.ContainsKey(eventName))
		{
			return 0;
		}
		return EventDict[eventName];
	}

	public void SetEventOccurred(string eventName, int amount, bool toAdd=true, bool triggerEvent=true)
	{
		ProcessEvent(eventName, amount, toAdd, triggerEvent);
	}

	/// <summary>
	/// A new name starts at 0, so with toAdd the first call stores the amount itself: adding 3 then
	/// 2 gives 5, while toAdd false stores the given value as it is.
	/// </summary>
	void ProcessEvent(string eventName, int amount, bool toAdd = true, bool triggerEvent = true)
	{
		if(!EventDict.ContainsKey(eventName))
		{
			EventDict.Add(eventName, 0);
		}
		
		if(toAdd)
		{
			EventDict[eventName] += amount;
		}
		else
		{
			EventDict[eventName] = amount;
		}
		
		// Subscribers get the total after the change, not the amount passed in.
		if(OnEventAdded != null && triggerEvent)
		{
			OnEventAdded(eventName, EventDict[eventName]);
		}
	}

	public JSONObject GetDataToSave()
	{
		JSONObject jsonObject = new JSONObject();
		
		// Reads the field rather than EventDict, so saving before any event returns an empty
		// object without creating the dictionary.
		if(eventDict != null)
		{
			foreach(KeyValuePair<string, int> entry in eventDict)
			{
				jsonObject.AddField(entry.Key, entry.Value);
			}
		}
		return jsonObject;
	}

	public void SetSavedData(JSONObject jsonObject)
	{
		// create new dictiionary
		eventDict = new Dictionary<string, int>();
		// The old totals are discarded before parsing, so a null result leaves no totals at all
		// rather than the previous ones.
		Dictionary<string, string> savedEvents = jsonObject.ToDictionary();
		
		if(savedEvents == null)
		{
			return;
		}
		//loop over the dictionary and add all events again.
		foreach (KeyValuePair<string, string> entry in savedEvents)
		{
			// Saved values come back as text; int.Parse throws on any value that is not a whole
			// number.
			eventDict[entry.Key] = int.Parse(entry.Value);
		}
		
	}
}
