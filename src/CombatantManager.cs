/*
 * Spawns and registers the two fighters. Spawn instantiates the blue and red prefabs at the
 * arena's start positions, disables their TravelInput and passes them to AssignColours.
 * AssignColours finds each Combatant, lists red before blue, sets their colours, gives blue to
 * Player1 outside Showfight mode and adds both to the flock. ResetPositionsForRematch needs
 * AssignColours to have run, since it moves the stored combatants.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatantManager : MonoBehaviour
{

	public Arena arena;
	public FlockCreator flockCreator;

	Dictionary<Combatant.Colour, Combatant> _combatantDict;
	Dictionary<Combatant.Colour, Combatant> combatantDict
	{
		get
		{
			if(_combatantDict == null)
			{
				_combatantDict = new Dictionary<Combatant.Colour, Combatant>();
				_combatantDict.Add(Combatant.Colour.Blue, blue);
				_combatantDict.Add(Combatant.Colour.Red, red);
			}
			return _combatantDict;
		}
	}

	public List<Combatant> combatants 
	{ 
		get; 
		private set; 
	}
	public Combatant red
	{
		get;
		private set;
	}
	public Combatant blue
	{
		get;
		private set;
	}

	public void Spawn(GameObject bluePrefab, GameObject redPrefab)
	{
		GameObject blueCharacter = (GameObject)Instantiate(bluePrefab, arena.startPosition_blue.position, Quaternion.identity);
		GameObject redCharacter = (GameObject)Instantiate(redPrefab, arena.startPosition_red.position, Quaternion.identity);

		//kill automated travel 
		blueCharacter.GetComponentInChildren<TravelInput>().enabled = false;
		redCharacter.GetComponentInChildren<TravelInput>().enabled = false;

		// The argument order is red first, then blue.
		AssignColours(redCharacter, blueCharacter);
	}

	public void ResetPositionsForRematch()
	{
		blue.trans.position = arena.startPosition_blue.position;
		red.trans.position = arena.startPosition_red.position;
	}

	public void AssignColours(GameObject redObject, GameObject blueObject)
	{
		//assign handles
		red = redObject.GetComponentInChildren<Combatant>();
		blue = blueObject.GetComponentInChildren<Combatant>();
	
		combatants = new List<Combatant>();
		combatants.Add(red);
		combatants.Add(blue);

		red.colour = Combatant.Colour.Red;
		blue.colour = Combatant.Colour.Blue;

		// In Showfight mode neither fighter is switched, so both keep the control mode set on
		// their BrainToggler.
		if(DifficultyGUI.mainMode != DifficultyGUI.Mode.Showfight)
		{
			blue.GetComponentInChildren<BrainToggler>().SetControlMode(ControlMode.Player1);
		}

		flockCreator.AddToFlock(redObject);
		flockCreator.AddToFlock(blueObject);
	}


}
