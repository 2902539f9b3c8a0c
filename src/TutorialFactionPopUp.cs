/*
 * Lets the player pick one tutorial deck and keeps the last pick as a TutorialDeck copy. The fuse
 * button and a deck-specific hint are enabled only while a deck is selected. OnChoosen passes the
 * chosen deck's id and color to EventSelectDeckTutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFactionPopUp : TutorialBasePopUp
{
	[SerializeField] private Button _fuseButton;
	[SerializeField] private Text _deckInformationText;
	private TutorialDeck _selectedDeck; 
	/// <summary>
	/// Static, so the first Awake of any instance sets it and later instances skip the block.
	/// </summary>
	private static bool _tracked;
  
	void Awake()
	{
		
    		//track the events that are done for the first time  
	    if(_tracked == false)
		{
		     _tracked = true;
		    
		}
	    _fuseButton.interactable = false;
	    _deckInformationText.text = Localization.Get("TUTORIAL_DECK_INFO_HINT");
	    
	}
	
	public void OnChoosen()
	{	
		// Needs a prior SelectedDeck call, since _selectedDeck starts null.
		EventSelectDeckTutorial(_selectedDeck.id, _selectedDeck.deckColor);	
	}
	
	public void SelectedDeck(TutorialDeck selectedDeck)
	{              
		if(_selectedDeck != null)
		{
			if(selectedDeck.id == _selectedDeck.id)
			{
			    // For the same deck, this flips the state held by the stored copy, so repeated
			    // clicks alternate between selected and not selected.
			    selectedDeck.selected = !_selectedDeck.selected;
			}
			else
			
			{
			
			    _selectedDeck.selected = false;
			    // Reads the copy that was just set to false, so a different deck always ends up
			    // selected.
			    selectedDeck.selected = !_selectedDeck.selected;
			}
			
		}
		else
		{
			selectedDeck.selected = true;
		}
		
		if(selectedDeck.selected)
		{
			_selectedDeck = selectedDeck.Clone();
			_fuseButton.interactable = true;
			_deckInformationText.text = Localization.Get("TUTORIAL_DECK_INFO_" + _selectedDeck.id);	
		}
		else{
			// The copy is stored even when deselected, so the next click on the same deck reads
			// false and selects it again.
			_selectedDeck = selectedDeck.Clone();
			_fuseButton.interactable = false;
			_deckInformationText.text = Localization.Get("TUTORIAL_DECK_INFO_HINT");	
		}		
	}
	/// <summary>
	/// Starts with an empty handler, so OnChoosen can invoke it without a null check.
	/// </summary>
	public static event SelectDeckTutorial EventSelectDeckTutorial = delegate {};
}
