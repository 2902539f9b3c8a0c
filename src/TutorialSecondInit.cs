/*
 * Tutorial popup step that only sets a static flag on its first Awake.
 */
using UnityEngine;

public class TutorialSecondInit : TutorialBasePopUp
{

	private static bool _tracked;

    void Awake()
	{
	    
	    if(_tracked == false)
        {
            _tracked = true;
        }
	}
	
}
