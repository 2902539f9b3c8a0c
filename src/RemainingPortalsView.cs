/*
 * Shows a remaining count on a TextMesh, starting hidden, and fires the Animator's "Hide" trigger
 * once the count reaches zero or below.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RemainingPortalsView : MonoBehaviour
{
	[SerializeField] TextMesh _countText;
	private Animator _animatorController;
	private int _count;

	private TextMesh CountText { get { return _countText; } set { _countText = value; } }

	/// <summary>
	/// Looks up the Animator on first use and caches it.
	/// </summary>
	private Animator AnimatorController
	{ get { return _animatorController = _animatorController ?? GetComponent<Animator>(); }  set { _animatorController = value; } }

	private void Awake()
	{
		// Starts inactive, so it stays hidden until activated elsewhere.
		gameObject.SetActive(false);
	}

	public int Count
	{
		get { return _count; }
		set
		{
			_count = value;

			if (_count > 0)
			{
				if (CountText != null)
					CountText.text = _count.ToString();
			}
			else
			{
				// A zero or negative count leaves the text unchanged and only fires the trigger.
				AnimatorController.SetTrigger("Hide");
			}
		}
	}
}
