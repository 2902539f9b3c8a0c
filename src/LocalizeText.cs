using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Runs in edit mode too, so labels show their translated wording in the editor.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour 
{
	
	public UnityEvent OnValueChanged;
	public string key;
	bool mStarted = false;
	public bool localizationonStart = true;

	void OnEnable () 
	{
		if (mStarted)
			OnLocalize();
	}

	
	void Awake () 
	{
		mStarted = true;
		if(localizationonStart)
			OnLocalize();
	}

	void OnLocalize()
	{
		// An empty key takes the label's current wording as the key and keeps it for later calls.
		if(key == "" || key == null)
		{
			Text text = GetComponent<Text>();
			if(text != null)
			{
				key = text.text;
			}
		}
		else 
		{
			value = Localization.Get(key);
			return;
		}

		if (!string.IsNullOrEmpty(key))
			value = Localization.Get(key);
	}

	/// <summary>
	/// The value String which is in the text component uptil Text component is used.
	/// </summary>
	/// <value>The value.</value>
	public string value
	{
		set
		{
			// A null or empty lookup result leaves the label and event untouched.
			if (!string.IsNullOrEmpty(value))
			{
				var ui = GetComponent<Text>();
				ui.text = value;

				// Invoke all registered OnValueChanged actions.
				if (OnValueChanged.GetPersistentEventCount() > 0)
				{
					OnValueChanged.Invoke();
				}
			}
		}
	}
}
