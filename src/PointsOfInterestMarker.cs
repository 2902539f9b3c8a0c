/*
 * Shows one point of interest with its configured icon, opens a popup of that config when clicked,
 * and sets the animator's Active flag while the marker is visible and within _activeRange of the
 * world origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[SelectionBase]
public class PointsOfInterestMarker : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private MeshRenderer _renderer;
	[SerializeField]
	private GameObject _activeHighlight;
	[SerializeField]
	private float _activeRange = 20;
	[SerializeField] private PopUpPOI _popupPOI;

	private PoiConfig _config;
	private Animator _animator;
	private int _activeLayerIndex;
	private int _activeParam;

	public PoIGroup Group { get; private set; }

	public void Init(PoiConfig poi)
	{
		_config = poi;
		// A null config, which occurs when no label matched, leaves the prefab's default texture.
		if (_config != null && _config.Icon != null)
		{
			var block = new MaterialPropertyBlock();
			block.SetTexture("_MainTex", _config.Icon.texture);
			_renderer.SetPropertyBlock(block);
		}

		_animator = GetComponent<Animator>();
		_activeLayerIndex = _animator.GetLayerIndex("Active");

		_activeParam = Animator.StringToHash("Active");
	}


	public void OnPointerClick(PointerEventData eventData)
	{
		PopUpPOI popupPOI = Instantiate<PopUpPOI>(_popupPOI, PopUpCanvas.Instance.transform);
		popupPOI.Init(_config);
	}

	private void Update()
	{
		if (_renderer.isVisible)
		{
			// The manager moves the world origin to each GPS position, so this magnitude is the
			// distance from the player.
			float distance = transform.position.magnitude;
			if (distance > _activeRange)
			{
				_animator.SetBool(_activeParam, false);
			}
			else
			{
				_animator.SetBool(_activeParam, true);
				_animator.SetLayerWeight(_activeLayerIndex, 1);
			}
		}
	}
}
