/*
 * Plays a tab highlight's clips by sampling them by hand against real time, so they run whatever
 * Time.timeScale is. The controller starts AnimateBackground and AnimateArrow as coroutines and
 * passes one of the four numeric constants. selectAnimationByType maps that constant to a
 * serialized clip. isActivated shows or hides the whole object.
 */
using UnityEngine;
using System.Collections;

public class AreaButtonSelectedHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject _arrowGameObject;

	[SerializeField]
	private AnimationClip _fromTopAnimation;

	[SerializeField]
	private AnimationClip _toTopAnimation;

   	[SerializeField]
	private GameObject _backgroundGameObject;

	[SerializeField]
	private AnimationClip _shrinkAnimation;

	[SerializeField]
	private AnimationClip _growAnimation;

	/// <summary>
	/// These codes are what callers pass as animationType; the enums below only mirror them.
	/// </summary>
	public const uint ANIMATION_FROM_TOP = 0;
	public const uint ANIMATION_TO_TOP = 1;
	public const uint ANIMATION_SHRINK = 2;
	public const uint ANIMATION_GROW = 3;

	public enum AnimationStates : uint { ACTIVATE = ANIMATION_GROW, DEACTIVATE = ANIMATION_SHRINK }
	public enum ArrowAnimationStates : uint { SHOW = ANIMATION_FROM_TOP, HIDE = ANIMATION_TO_TOP }

	private bool _isActivated;

	public bool isActivated {
		get { 
			return _isActivated;
		}
		set { 
			_isActivated = value;
			gameObject.SetActive(_isActivated);
		}
	}

	/// <summary>
	/// Each frame samples at elapsed real seconds times speed until that passes the clip length, so
	/// a 0.5 s clip at speed 2 ends after about 0.25 s. animationType must be one of the four
	/// constants, since any other value selects no clip and reading its length throws.
	/// </summary>
	public IEnumerator AnimateBackground( float animationSpeed, uint animationType )
	{
		_backgroundGameObject.GetComponent<Animation>().clip = selectAnimationByType(animationType);
		
		float animationStartTime = Time.realtimeSinceStartup;
		float localAnimationTime = 0;
		
		while( localAnimationTime <= _backgroundGameObject.GetComponent<Animation>().clip.length)
		{
			localAnimationTime = ( Time.realtimeSinceStartup - animationStartTime ) * animationSpeed;
			_backgroundGameObject.GetComponent<Animation>().clip.SampleAnimation(_backgroundGameObject.gameObject, localAnimationTime);

			yield return new WaitForEndOfFrame();
		}

		yield return null;
	}

	public IEnumerator AnimateArrow( float animationSpeed, uint animationType )
	{
		_arrowGameObject.GetComponent<Animation>().clip = selectAnimationByType(animationType);

		float animationStartTime = Time.realtimeSinceStartup;
		float localAnimationTime = 0;
		
		while( localAnimationTime <= _arrowGameObject.GetComponent<Animation>().clip.length)
		{
			localAnimationTime = ( Time.realtimeSinceStartup - animationStartTime ) * animationSpeed;
			_arrowGameObject.GetComponent<Animation>().clip.SampleAnimation(_arrowGameObject.gameObject, localAnimationTime);

			yield return new WaitForEndOfFrame();
		}
	
		yield return null;
	}

	/// <summary>
	/// Returns null for any code other than the four constants.
	/// </summary>
	private AnimationClip selectAnimationByType( uint animationType )
	{
		switch (animationType) {
		
		case ANIMATION_FROM_TOP :
			return _fromTopAnimation;

		case ANIMATION_TO_TOP :
			return _toTopAnimation;

		case ANIMATION_SHRINK :
			return _shrinkAnimation;

		case ANIMATION_GROW :
			return _growAnimation;

		default :
			return null;
		}
	}
}
