/*
 * Displays one shop offer from a ShopOfferBase. Assigning the data property fills in the header,
 * image, timer, price, description and badge. Events report when the image has been set and when
 * an offer is clicked. UpdatePrice can later replace the raw price with a localized string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopOffer : MonoBehaviour
{
    public delegate void OfferImageReady(ShopOffer offer);

    public delegate void SelectedOfferInfo(ShopOffer offer);

    private ShopOfferBase _data;

    private string _localizedCurrencyValue;

    [SerializeField]
    private OfferBadge _offerBadge;

    [SerializeField]
    private OfferCurrencyHandler _offerCurrencyHandler;

    [SerializeField]
    private Text _descriptionText;

    [SerializeField]
    private Image _image;

    [SerializeField]
    private OfferHeaderHandler _offerHeaderHandler;

    [SerializeField]
    private int _slotId;

    [SerializeField]
    private OfferTimerHandler _timerViewHandler;

    [SerializeField]
    private Button _button;

    public SpriteHolderOffers holder;


    /// <summary>
    /// Static, so a single subscriber list receives clicks from every offer. The empty delegate
    /// lets the event be raised without a null check.
    /// </summary>
    public static event SelectedOfferInfo EventSelectedOfferInfo = delegate { };

    /// <summary>
    /// Raised from UpdateImage on this instance. By then the header is filled in, but the timer,
    /// price, description and badge are still unset.
    /// </summary>
    public event OfferImageReady EventOfferImageReady = delegate { };

    public Texture CurrencyIconTexture
    {
        get { return _offerCurrencyHandler.IconTexture; }
    }

    public Texture2D Texture
    {
        get { return _image.sprite.texture; }
    }

    private void UpdateValues()
    {
        UpdateHeader();
        UpdateImage();
        UpdateTimer();
        UpdateOfferCurrency();

        // The description key is built by appending the offer's idLoca to a fixed prefix.
        _descriptionText.text = Localization.Get("SHOP_BOOSTER_DESCRIPTION_" + _data.idLoca);
        _offerBadge.banderoleContent = _data.banderoleContent;
        _offerBadge.promotionType = _data.promotionType;
    }

    private void UpdateHeader()
    {
        _offerHeaderHandler.offerId = _data.idLoca;
        _offerHeaderHandler.offerType = _data.offerType;
        _offerHeaderHandler.style = _data.offerStyle;
    }

    private void UpdateImage()
    {
        // The size is forced to 251 by 251 whatever the sprite's own size.
        _image.sprite = holder.GetShopOfferSpriteWithIdAndOfferType(data.idContent, data.offerType);
        _image.rectTransform.sizeDelta = new Vector2(251,251);
        EventOfferImageReady(this);
    }

    private void UpdateTimer()
    {
        // The timer is set up only for limited offers. For any other runtime type the timer
        // handler is left as it was.
        if (_data.runtimeType == OFFER_RUNTIME_TYPE.OFFER_RUNTIME_TYPE_LIMITED)
        {
            _timerViewHandler.isActive = true;
            _timerViewHandler.style = _data.offerStyle;
            _timerViewHandler.time = (int) _data.runtimeValue;
        }
    }

    public void DecreaseTime()
    {
        _timerViewHandler.DecreaseTime();
    }

    private void UpdateOfferCurrency()
    {
        _offerCurrencyHandler.CurrencyType = (int) _data.currency;
        // Until UpdatePrice is called, the currency value's plain ToString serves as the price
        // text.
        _localizedCurrencyValue = _data.currencyValue.ToString();
        _offerCurrencyHandler.price = _data.currencyValue.ToString();
    }

    public void UpdatePrice(string localizedPrice)
    {
        // This keeps the cached value and the displayed price the same string.
        _localizedCurrencyValue = localizedPrice;
        _offerCurrencyHandler.price = localizedPrice;
    }

    public void OnClickOffer()
    {
        EventSelectedOfferInfo(this);
    }

    #region properties

    public ShopOfferBase data
    {
        get { return _data; }
        // Each assignment runs a full refresh, including a new EventOfferImageReady.
        set
        {
            _data = value;
            UpdateValues();
        }
    }

    public int slotId
    {
        get { return _slotId; }
    }

    public string localizedCurrencyValue
    {
        get { return _localizedCurrencyValue; }
    }

    #endregion
}
