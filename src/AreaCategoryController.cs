/*
 * Switches among three tab views laid out left to right as casino, offers and hard currency. The
 * outgoing view slides off one side while the incoming one slides in from the other, and the
 * selection highlight moves with them. Each click handler ignores a click on the current tab or
 * while _processingViewSwitch is set. Otherwise it sets that flag, animates the highlights,
 * activates the incoming view and starts both slides. Only the incoming slide carries
 * setCurrentView as its callback; that callback deactivates the old view, settles the new one and
 * clears the flag, so tabs can't be switched mid-slide. Offers is selected first in Start.
 */
using UnityEngine;

public class AreaCategoryController : MonoBehaviour
{
	#region LifeCycle
	[SerializeField]
	private GameObject _casinoView;

	[SerializeField]
	private GameObject _offersView;

	[SerializeField]
	private GameObject _hcView;

	[SerializeField]
	private AreaButtonSelectedHandler _casinoButtonSelectedBackground;

	[SerializeField]
	private AreaButtonSelectedHandler _offersButtonSelectedBackground;

	[SerializeField]
	private AreaButtonSelectedHandler _hcButtonSelectedBackground;

	[SerializeField]
	private float _animationSpeed = 1;

	//soft state
	private GameObject _selectedView;	

	//soft state
	private AreaButtonSelectedHandler _currentAreaButtonSelectedBackground;

	//soft state
	private bool _processingViewSwitch = false;
	#endregion

	#region engineCallBacks
	/// <summary>
	/// The offers tab starts selected, with the same pair of animations used when a tab is newly
	/// selected.
	/// </summary>
	private void Start() {

		_currentAreaButtonSelectedBackground = _offersButtonSelectedBackground; 
		_currentAreaButtonSelectedBackground.isActivated = true;
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_GROW ));
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_FROM_TOP ));

		setCurrentView(_offersView);
	}
	#endregion

	#region nativeCallBack
	public void onClickCasino() {

		// Slide distance everywhere is half the screen width (integer division) plus the offers
		// view's width: a 1080-pixel screen and a 1000-wide view give 1540.
		if( _selectedView != _casinoView && !_processingViewSwitch ) {
			AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
			// Stays set until setCurrentView runs at the end of the incoming slide.
			_processingViewSwitch = true;
			switchCurrentSelectedAreaButton(_casinoButtonSelectedBackground);

			// Activated before sliding so it is visible while it moves in; setCurrentView later
			// deactivates whichever view was selected before.
			_casinoView.SetActive(true);

			// The guard rules out casino, so the other branch handles the hard currency view.
			if( _selectedView == _offersView ) {

				StartCoroutine( _offersView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( Screen.width / 2  + ((RectTransform)_offersView.transform).rect.width, 0, 0 )));

			}
			else {

				StartCoroutine( _hcView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width ,0, 0 )));

			}

			// Casino enters from the left, and this is the only slide whose callback finishes the
			// switch.
			StartCoroutine( _casinoView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3 ( -(Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width), 0, 0 ), Vector3.zero, setCurrentView, _casinoView));
		}
	}

	public void onClickOffers() {

		if( _selectedView != _offersView && !_processingViewSwitch ) {
			AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
			_processingViewSwitch = true;
			switchCurrentSelectedAreaButton(_offersButtonSelectedBackground);
			_offersView.SetActive(true);
		
			// Offers enters from the right when leaving casino and from the left when leaving hard
			// currency, which keeps the left-to-right order.
			if( _selectedView == _casinoView ) {

				StartCoroutine( _casinoView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( -(  Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width ), 0, 0 )));

				StartCoroutine( _offersView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3 ( Screen.width / 2  + ((RectTransform)_offersView.transform).rect.width, 0, 0 ), Vector3.zero, setCurrentView, _offersView));
			}
			else {

				StartCoroutine( _hcView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( Screen.width / 2  + ((RectTransform)_offersView.transform).rect.width, 0, 0 )));

				StartCoroutine( _offersView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3 ( -(Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width), 0, 0 ), Vector3.zero, setCurrentView, _offersView));
			}
		}
	}

	public void onClickHc() {

		if( _selectedView != _hcView && !_processingViewSwitch ) {
			AudioManager.PlayAudio(SFXFILES.SWITCHTAB);
			_processingViewSwitch = true;
			switchCurrentSelectedAreaButton(_hcButtonSelectedBackground);
			_hcView.SetActive(true);

			if( _selectedView == _offersView ) {

				StartCoroutine( _offersView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( -( Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width ), 0, 0 )));	

			}
			else {

				StartCoroutine( _casinoView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, Vector3.zero, new Vector3( -(Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width), 0, 0 ) ));
			}

			StartCoroutine( _hcView.GetComponent<AreaCategoryViewAnimation>().AnimateView(_animationSpeed, new Vector3( Screen.width / 2 + ((RectTransform)_offersView.transform).rect.width , 0, 0 ), Vector3.zero, setCurrentView, _hcView));
		}
	}
	#endregion

	#region private

	/// <summary>
	/// Old selection shrinks and moves to top; new selection grows and moves from top.
	/// </summary>
	private void switchCurrentSelectedAreaButton( AreaButtonSelectedHandler newSelected ) {		
		// Old and new highlight coroutines run at the same time, and the old ones must be started
		// before the field is reassigned.
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_SHRINK ));
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_TO_TOP ));	
		_currentAreaButtonSelectedBackground = newSelected; 
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateBackground( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_GROW ));
		StartCoroutine(_currentAreaButtonSelectedBackground.AnimateArrow( _animationSpeed, AreaButtonSelectedHandler.ANIMATION_FROM_TOP ));
	}

	private void setCurrentView( GameObject view ) {
		if( _selectedView != null) {
			_selectedView.SetActive(false);
			_selectedView = null;
		}

		if( view != null ) {
			_selectedView = view;

            // Reparenting keeps the world position; the local scale and position are then reset so
            // the view sits centred on its new parent.
            _selectedView.transform.SetParent(transform.parent,true);

			_selectedView.transform.localScale = Vector3.one;
			_selectedView.transform.localPosition = Vector3.zero;

			_selectedView.SetActive(true);
		}
		// Clearing the flag here is what lets the next tab click through.
		_processingViewSwitch = false;
	}

	#endregion
}
