/*
 * Tutorial popup that shows a champion picture chosen by the value written to its write-only
 * deckId property.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSecondFactionPopUp : TutorialBasePopUp
{
	[SerializeField] private RawImage _championImage; 
	[SerializeField] private Texture _redChampion; 
	[SerializeField] private Texture _greenChampion; 
	[SerializeField] private Texture _blueChampion; 
	
	private static bool _tracked;

    void Awake()
    {   
	    if(_tracked == false)
        {
            _tracked = true;
        }
    }
    
	public int deckId
	{
		set
		{
			
			// Deck 27 shows the red texture, 18 the green and 29 the blue; any other ID leaves the
			// current texture in place.
			switch(value)
			{
				
				case 27:
					_championImage.texture = _redChampion;
				break;
				
				case 18:
					_championImage.texture = _greenChampion;
				break;
				
				case 29:
					_championImage.texture = _blueChampion;
                break;
			
			}
			
		}
		
	}
}
