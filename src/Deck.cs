/*
 * A UI tile for one deck slot. It shows a creature icon and silhouette, a radial progress fill
 * with a percent label, a selection border with a scale animation, a craftable badge and a fusion
 * arrow. Other code drives it by setting properties, and each setter writes straight into the
 * serialized UI references. The selected and SlotNumberActive setters both use the SelectAnimation
 * coroutine, and the tile listens to SliderManager from Awake until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Deck : MonoBehaviour
{
	[SerializeField] private RawImage _background;
	[SerializeField] private Texture _backgroundNormal;
	[SerializeField] private Texture _backgroundEmpty;
	
	[SerializeField] private GameObject _slotNumberLabel;

    [SerializeField] private int _id;
    [SerializeField] private Image _icon;
	[SerializeField] private Image _silhouette;
	[SerializeField] private Text _deckProgressText;

	[SerializeField] private Animation _changeAnimation;
	[SerializeField] private RawImage _selectionBorder;
	[SerializeField] private RawImage _craftableBadge;
	[SerializeField] private Material _creatureMaterial;

	[SerializeField] private Image _fusionPossibleArrow;
	
	private CRAFTING_INGREDIENT_TYPE _ingredientType;
	
	private int _deckProgress;
	private int _deckId;
	private int _deckColor;

	private bool _selected;
	
	private const float _selectionAnimationDuration = 0.15f;
	/// <summary>
	/// Added to each axis of unit scale, so a selected tile grows to 1.1.
	/// </summary>
	private const float _selectionSizeGain = 0.1f;


	private void Awake ()
	{
		// Unsubscribing in OnDestroy stops the static event from holding a reference to a
		// destroyed tile.
		SliderManager.EventSliderValueChange += OnValueChange;
	}

	private void OnDestroy ()
	{
		SliderManager.EventSliderValueChange -= OnValueChange;
	}

	public CRAFTING_INGREDIENT_TYPE ingredientType
	{
		get { return _ingredientType; }
		set { _ingredientType = value; }
	}

	public bool selected
	{
		set {
			_selected = value;
			
			if (gameObject.activeSelf)
			{
				StartCoroutine(SelectAnimation(_selected));
			}

			if (_selected)
			{
				StartCoroutine(SelectAnimation(true));
			}
		}
		get { return _selected; }
	}

	/// <summary>
	/// Selecting always starts from unit scale; deselecting starts from the current scale and
	/// returns to one. For example, at 0.075 s the fraction is 0.5, giving a scale of 1.05 while
	/// selecting.
	/// </summary>
	IEnumerator SelectAnimation(bool isSelected)
	{
		float localAnimationTime = 0;
		
		Vector3 currentScale = isSelected ? Vector3.one : gameObject.GetComponent<RectTransform>().localScale;
		Vector3 newScale = isSelected ?   new Vector3(currentScale.x + _selectionSizeGain, currentScale.y + _selectionSizeGain, currentScale.z + _selectionSizeGain) : Vector3.one;
		_selectionBorder.gameObject.SetActive(isSelected);
		
		while (localAnimationTime <= _selectionAnimationDuration)
		{
			gameObject.GetComponent<RectTransform>().localScale = Vector3.Lerp(currentScale,newScale,localAnimationTime/_selectionAnimationDuration);
			
			localAnimationTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// The loop's last lerp fraction can stay below 1, so the scale is snapped to the exact
		// target here.
		gameObject.GetComponent<RectTransform>().localScale = newScale;
	}

	void OnValueChange (float f)
	{
		// Subtracts one step of 1/(Count-1) until f fits in a single step, then rescales it to
		// that step's 0-1 range. With 5 animations, 0.6 becomes 0.1 and then 0.4. Only the local f
		// changes.
		while (f > 1.0f / (SliderManager.sliderAnimations.Count - 1))
		{
			f -= 1.0f / (SliderManager.sliderAnimations.Count - 1);
		}

		f *= (SliderManager.sliderAnimations.Count - 1);
	}

	public void SetActive (bool active)
	{
		gameObject.SetActive(active);
	}

	public Deck Clone ()
	{
		return (Deck)this.MemberwiseClone();
	}

	/// <summary>
	/// True turns the tile into an empty numbered slot: it hides the art, swaps in the empty
	/// background, disables the button and shrinks a selected tile, while leaving _selected set.
	/// </summary>
	public bool SlotNumberActive
	{
		set 
		{
			_slotNumberLabel.gameObject.SetActive(value);
			
			_silhouette.enabled = !value;
			_icon.enabled = !value;
			
			if (value) 
			{
				_background.texture = _backgroundEmpty;
				GetComponent<Button>().enabled = false;
				
				if (selected)
				{
					StartCoroutine(SelectAnimation(false));
				}
			} 
			else 
			{
				_background.texture = _backgroundNormal;
				GetComponent<Button>().enabled = true;
			}
		}
	}

	public Sprite championSprite
	{
		set 
		{ 
            _icon.sprite = value;
			_silhouette.sprite = value;
            // Copies the material so changes to this tile do not alter the shared
            // _creatureMaterial asset.
            _icon.material = new Material(_creatureMaterial);
        }
	}
	
	public int progress
	{
		set 
		{ 
			_deckProgress = value;

			// Values below 100 show a radial fill, so 40 displays "40%" with fillAmount 0.4. A
			// value of 100 or more restores the simple image and hides the label.
			if (value < 100)
			{
				_deckProgressText.gameObject.SetActive(true);
				
				_deckProgressText.text = value.ToString() + "%";
			    // Copying before SetColor keeps other images that share the old material from
			    // changing.
			    _icon.material = new Material(_icon.material);
			    _icon.material.SetColor("_Color", Color.white);
				_icon.type = Image.Type.Filled;
				_icon.fillMethod = Image.FillMethod.Radial360;
				_icon.fillAmount = (float)value / 100.0f;
			}
			else
			{
			    _icon.type = Image.Type.Simple;

			    _icon.material = new Material(_icon.material);
			    _icon.material.SetColor("_Color", Color.white);

                _deckProgressText.gameObject.SetActive(false);
			}
		}
		get { return _deckProgress; }
	}

    public int id {
        get { return _id; }
    }

    public int deckId {
        set { _deckId = value; }
        get { return _deckId; }
    }

	public int deckColor
	{
		set 
		{
			_deckColor = value;
			
			switch((SET_COLOR)_deckColor)
			{
				case SET_COLOR.SET_COLOR_RED: break;
				case SET_COLOR.SET_COLOR_BLUE: break;
				case SET_COLOR.SET_COLOR_GREEN: break;
				case SET_COLOR.SET_COLOR_YELLOW: break;
				case SET_COLOR.SET_COLOR_ORANGE: break;
				case SET_COLOR.SET_COLOR_PURPLE: break;
				case SET_COLOR.SET_COLOR_RAINBOW: break;
			}
		}
		get { return _deckColor; }
	}

	public void SetCraftableBadge (int setID)
	{
		CraftingSet set = RPC_LS_ClientDatabaseInit.instance.GetSet(setID);
		
		// The badge is visible only when the database reports the set as craftable.
		_craftableBadge.gameObject.SetActive(RPC_LS_ClientDatabaseInit.instance.isSetCraftable(set));
	}

	public bool IsSomethingFusable
	{
		set
		{
			_fusionPossibleArrow.gameObject.SetActive(value);
		}
	}
}
