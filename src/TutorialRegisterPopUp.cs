/*
 * Register popup whose register button is enabled only while the typed account name has at least
 * three characters; setError shows an error message.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialRegisterPopUp : TutorialBasePopUp
{   
	[SerializeField] private Button _registerButton;
	[SerializeField] private Button _backButton;
	[SerializeField] private Text _accountName;
	[SerializeField] private Text _errorHandlingText;
	private static bool _tracked;

	void Awake()
	{
		
	    if(_tracked == false)
		{
		    _tracked = true;
		    
		}
	    _registerButton.interactable = false;
	}
	
	public string setError
    {
        set
        {
            _errorHandlingText.text = value;
        }
    }
    
	
	public void OnPolicy()
	{    
	}
    
	public void OnRegister()
	{	
		// Disables both buttons so neither can be pressed again after this call.
		_backButton.interactable = false;
		_registerButton.interactable = false;
	}
	
    
	public void OnAccountNameChange(string accountName)
	{
		// "ab" leaves the button disabled, while "abc" enables it.
		if (accountName.Length < 3){
			_registerButton.interactable = false;
		}
		else{	
			_registerButton.interactable = true;
		}
	}

}
