using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPage : MonoBehaviour
{
    #region private fields
    private static LoadingPage _instance;

    [SerializeField]
    private Text _loadingText;

    [SerializeField]
    private float _loadTextSpeed;

    [SerializeField]
    private Text _versionLabel;

    [SerializeField]
    private ProgressBar _totalProgress;

    [SerializeField]
    private ProgressBar _assetBundleProgress;

    [SerializeField]
    private CreatureSliderView _slider;

    [SerializeField]
    private float _sliderDelay = 5;

    [SerializeField]
    private GameObject _progressGameObject;
    #endregion


    #region public fields
    /// <summary>
    /// The Instance of the LoadingScreen.
    /// </summary>
    public static LoadingPage Instance
    {
        get
        {
            // if the instance doesnt exist yet
            if (_instance == null)
            {
                // create it from a prefab and store it into _instance
                _instance = ((GameObject)Instantiate(Resources.Load("LoadingPage"))).GetComponentInChildren<LoadingPage>();

                // set its layer level accordingly and set the correct position and scale
                _instance.gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
                _instance.gameObject.transform.localScale = Vector3.one;
                // Instance is already assigned here, so reading it returns _instance and does not
                // instantiate a second copy; only the z position is reset to 0.
                _instance.gameObject.transform.localPosition = new Vector3(Instance.transform.localPosition.x, Instance.transform.localPosition.y, 0.0f);
                // Zero offsets on both corners stretch the page to fill its anchors inside the
                // canvas.
                _instance.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
                _instance.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }


            return _instance;
        }
    }

    /// <summary>
    /// The totalLoadingSlider is the slider thats tells how long the instance has been loading
    /// </summary>
    public ProgressBar TotalProgress
    {
        get
        {
            return _totalProgress;
        }
    }

    /// <summary>
    /// The assetBundle is the slider that tells how long it takes until the assetBundle has finished loading
    /// </summary>
    public ProgressBar AssetBundleProgress
    {
        get
        {
            return _assetBundleProgress;
        }
    }
    #endregion


    #region public methods
    private void Awake()
    {
        // Awake wins over the lazy getter, so a page placed in the scene becomes the instance
        // without loading the prefab.
        _instance = this;
        _versionLabel.text = "v" + Application.version;
    }

    private void OnEnable()
    {
        StartCoroutine(ChangeLoadingText());

        // The creature showcase is skipped during the tutorial; otherwise it appears only after
        // _sliderDelay seconds.
        if (!GameInitializer.Instance.IsTutorial)
        {
            Invoke("InitializeSlider", _sliderDelay);
        }
    }

    /// <summary>
    /// Cleans up the game objects and its instance
    /// </summary>
    public void Cleanup()
    {
        Destroy(transform.gameObject);
        // Clearing the field lets the next Instance call build a fresh page instead of returning
        // the destroyed one.
        _instance = null;
    }
    #endregion


    #region private methods
    /// <summary>
    /// Fills the creature slider with twelve champions of six colors in two tiers.
    /// </summary>
    private void InitializeSlider()
    {
        ChampionModel[] championModel = new ChampionModel[12];

        for (int i = 0; i < championModel.Length; i++)
        {
            championModel[i] = new ChampionModel()
            {
                Color = (SetColor)(i % 6),
                Tier = (i / (championModel.Length / 2) + 1)
            };
        }

        CreatureSliderModel model = new CreatureSliderModel() {Creatures = championModel};
        _slider.Controller = new CreatureSliderController(model);
    }

    private IEnumerator ChangeLoadingText()
    {
        // The starting text is captured once so the dots are appended to it instead of
        // accumulating.
        string text = _loadingText.text;
        int maxDots = 3;

        while (true)
        {
            // With maxDots 3 this shows 0, 1, 2, then 3 dots before restarting; the loop ends only
            // when the coroutine stops with the object.
            for (int i = 0; i < (maxDots + 1); i++)
            {
                _loadingText.text = text + new string('.', i);
                yield return new WaitForSeconds(_loadTextSpeed);
            }
        }
    }
    #endregion
}
