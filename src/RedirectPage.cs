/*
 * Menu page that shows localized description and button text, the player's switchCode from the
 * client database and the app version, and whose button opens the Android store URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedirectPage : BaseMenuPage<RedirectPage>, IPage
{
    [SerializeField] private Text _descriptionText;
    [SerializeField] private Text _codeText;
    [SerializeField] private Text _versionLabel;
    [SerializeField] private Text _buttonText;
    [SerializeField] private string _androidURL = "market://details?q=pname:com.torlerix.fightlings";
    [SerializeField] private string _iosURL = "itms-apps://itunes.apple.com/app/idYOUR_ID";

    protected override void Init()
    {
        _descriptionText.text = Localization.Get("REDIRECT_DESCRIPTION");
        // If the lookup comes back as the key itself, a built-in fallback text is shown instead.
        if (_descriptionText.text == "REDIRECT_DESCRIPTION")
        {
            _descriptionText.text = "WHOATTTT!!!";
        }
        
        _codeText.text = RPC_LS_ClientDatabaseInit.instance.playerData.switchCode;
        // The label reads "v" followed by Application.version.
        _versionLabel.text = "v" + Application.version;

        _buttonText.text = Localization.Get("REDIRECT_BUTTON");
        // Same fallback rule as the description text.
        if (_buttonText.text == "REDIRECT_BUTTON")
        {
            _buttonText.text = "WHOA!!!";
        }
    }

    public void OnRedirectButton()
    {
        Application.OpenURL(_androidURL);
    }
}
