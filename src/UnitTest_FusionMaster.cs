/*
 * An OnGUI test panel that drives FusionMaster with typed-in values. One button fetches and shows
 * the fusion data for a creature id and level, with -1 meaning the current level, and logs the
 * deck HP. The other button passes that last result to Fuse. The component requires a
 * LIVE_TCP_Connection_CS on the same GameObject.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(LIVE_TCP_Connection_CS))]
public class UnitTest_FusionMaster : MonoBehaviour 
{
	private CreatureFusionData _fusionResult;
	private RPC_LS_ClientDatabaseInit mClientDatabase;
	
	private int input_idCreature 	= 124;
	private int input_level			= -1;
	private string fuseResultString = string.Empty;
	
	private int input_idAbility = 61;
	private string input_locaFileString = "Heile deinen Champion um {0} - {1}.";

	private void Start()
	{
		
	}

	private void OnGUI()
	{
		if( GUI.Button( new Rect(20, 100, 180,40), "GetCreatureFusionData"))
		{
			this._fusionResult = FusionMaster.GetCreatureFusionData(input_idCreature, input_level);
			this.fuseResultString = this._fusionResult.getDataForDebugging();
			Debug.LogWarning(fuseResultString);
			
			Debug.LogError("GetSetHP="+FusionMaster.GetDeckHP(_fusionResult));
		}
		GUI.Label(new Rect(250,100,80,20),"CreatureID");
		// A non-numeric creature id keeps the previous value.
		try
		{
			input_idCreature = Convert.ToInt32(GUI.TextField(new Rect(330,100,100,20), input_idCreature+""));
		}
		catch(System.FormatException)
		{
		}
		
		GUI.Label(new Rect(250,120,80,20),"LevelData");
		try
		{
			// Text that is not a number resets the level to -1, the player's current level.
			input_level = Convert.ToInt32(GUI.TextField(new Rect(330,120,100,20), input_level+""));
		}
		catch(System.FormatException fe)
		{
			input_level = -1;
		}

		if( GUI.Button( new Rect(20, 20, 180,40), "IncreaseCreatureLevelLocal"))
		{
			// Needs a result fetched with the button above first, because Fuse reads fields of the
			// data it is given.
			FusionMaster.Fuse(this._fusionResult);
		}
		GUI.Label(new Rect(20,200,Screen.width,Screen.height), fuseResultString);

		
		// Replace value from 'Local-LocaFile'
		GUI.Label(new Rect(170,Screen.height-60,80,20),  "IDAbility");
		try
		{
			// Text that is not a number resets the ability id to 1.
			input_idAbility = Convert.ToInt32(GUI.TextField(new Rect(240,Screen.height-60,50,20), input_idAbility+""));
		}
		catch(System.FormatException fe)
		{
			input_idAbility = 1;
		}

		GUI.Label(new Rect(170,Screen.height-30,80,20),  "LocaString");
		try
		{
			input_locaFileString = GUI.TextField (new Rect(240,Screen.height-30,300,20), ""+input_locaFileString);
		}
		catch(System.FormatException fe)
		{
			input_locaFileString = "invalide input";
		}
		
		if( GUI.Button( new Rect(10, Screen.height-60, 150,50), "ReplaceLocaValues"))
		{
			string strOrginal = "strOrginal="+input_locaFileString+"\n";
			
			Debug.Log(strOrginal);
		}
	}
}
