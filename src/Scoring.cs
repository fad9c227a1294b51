/*
 * Keeps per-combatant combat stats and scores, turning each combat hit event into streak comments
 * and difficulty-scaled points. Start builds a static dictionary of logs for blue and red and
 * subscribes to hit events. OnCombatHitEvent then runs CheckForParries on the receiver's log and
 * AwardPoints on the attacker's log, and counts hits and misses. Results leave through the three
 * public events. The component stays disabled until the game-started event arrives.
 */
using System.Collections.Generic;
using EventTools;
using UnityEngine;

public class Scoring : MonoBehaviour
{
	/// <summary>
	/// The parries and blocks fields are streaks that reset; the total fields only grow.
	/// </summary>
	public class CombatantLog
	{
		public Combatant combatant;
		public int parries;
		public int blocks;
		public int totalParries;
		public int totalBlocks;
		public int misses;
		public int attacks;
		public int hits;
		public int score;

		public CombatantLog(Combatant combatant)
		{
			this.combatant = combatant;
		}
	}

	#region Values

	/// <summary>
	/// Base points per contact. Hits are then scaled by weapon damage, and every value by
	/// difficulty.
	/// </summary>
	private static float BLOCK = 10;
	private static float BLOCK_COUNTER = 25;
	private static float BLOCK_COUNTER_SPECIAL = 30;
	private static float HIT = 50;
	private static float HIT_COUNTER = 100;
	private static float HIT_COUNTER_SPECIAL = 150;
	
	#endregion
	
	#region Member/State Data

	public CombatantManager combatantManager;
	public EventInfo<Combatant, int> onScoreUpdated = new EventInfo<Combatant, int>();
	public EventInfo<Combatant, int> onScoreAwarded = new EventInfo<Combatant, int>();
	public EventInfo<Combatant, string> onComment = new EventInfo<Combatant, string>();

	public Achievements achievements { get; private set; }

	private DifficultyGUI _difficulty;
	private DifficultyGUI difficulty
	{
		get 
		{
			// ReferenceEquals tests only for a true null, so the Managers lookup runs once and is
			// then cached.
			if (ReferenceEquals(_difficulty, null))
				_difficulty = GameObject.FindWithTag("Managers").GetComponentInChildren<DifficultyGUI>();
			return _difficulty;
		}
	}

	// predefined scale for difficulty
	private float easyMultiplier = 1;
	private float normalMultiplier = 1.25f;
	private float hardMultiplier = 1.50f;

	#endregion
	
	#region Unity Callbacks

	private void Awake()
	{
		enabled = false;
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
		achievements = new Achievements();
		// Achievement score changes are reported as a score update for whichever of blue and red
		// is the player; this needs blue and red set by Start.
		achievements.onScoreUpdated.Subscribe((int score) =>
			{
				UpdateScore(blue.isPlayer ? blue : red);
			});
	}
	
	private void OnDestroy()
	{
		achievements.Unsubscribe();
	}

	private void OnGameEvent(GameEventType gameEvent)
	{
		if (gameEvent == GameEventType.GameStarted)
			enabled = true;
	}

	public static CombatantLog playerLog
	{
		get
		{
			if (playerLogs == null)
				return null;

			// Returns the first log whose combatant is the player, or null before Start has built
			// the dictionary.
			foreach (var node in playerLogs)
				if (node.Key.isPlayer)
					return node.Value;
			return null;
		}
	}

	public static CombatantLog enemyLog
	{
		get
		{
			if (playerLogs == null)
				return null;

			foreach (var node in playerLogs)
				if (!node.Key.isPlayer)
					return node.Value;
			return null;
		}
	}

	public static int playerScore { get { return playerLog == null ? 0 : playerLog.score; } }
	/// <summary>
	/// Static so the player and enemy logs can be read without a Scoring reference; each Start
	/// replaces it with fresh logs.
	/// </summary>
	private static Dictionary<Combatant, CombatantLog> playerLogs;
	private Combatant blue;
	private Combatant red;
	#endregion

	private void Start()
	{
		blue = combatantManager.blue;
		red = combatantManager.red;

		// Setup the player tracking logs
		playerLogs = new Dictionary<Combatant, CombatantLog>();
		playerLogs.Add(blue, new CombatantLog(blue));
		playerLogs.Add(red, new CombatantLog(red));

		GameEvents.combatHitEvent.Subscribe(OnCombatHitEvent);
	}

	private void OnCombatHitEvent(CombatHitEvent hitEvent)
	{
		// Check for parries
		CheckForParries(hitEvent);

		// Give out points
		AwardPoints(hitEvent);

		// Track some stats while we're at it
		var attackerLog = playerLogs[hitEvent.attacker];
		// The attacker's attacks count only Hit contacts; the receiver's hits count Hit contacts
		// taken.
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
			attackerLog.attacks++;
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Miss)
			attackerLog.misses++;

		var receiverLog = playerLogs[hitEvent.receiver];
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
			receiverLog.hits++;
	}

	private void CheckForParries(CombatHitEvent hitEvent)
	{
		var receiver		= hitEvent.receiver;
		var log				= playerLogs[receiver];

		var isBlock			= hitEvent.contactType == WeaponContacts.WeaponContactType.Block || hitEvent.contactType == WeaponContacts.WeaponContactType.Parry;
		var isEvade			= hitEvent.contactType == WeaponContacts.WeaponContactType.Evade || hitEvent.contactType == WeaponContacts.WeaponContactType.Sidestep;
		var isDefensive		= isBlock || isEvade;

		string comment		= string.Empty;
		// Parry and Evade extend the parry streak and clear blocks, Block extends the block streak
		// and clears parries, and Sidestep clears both. Any other contact clears only parries.
		// totalBlocks counts Block and Parry.
		if(isDefensive)
		{
			if(isBlock)
				log.totalBlocks++;
			
			if(hitEvent.contactType == WeaponContacts.WeaponContactType.Parry || hitEvent.contactType == WeaponContacts.WeaponContactType.Evade)
			{
				log.blocks			= 0; // Clear that block count
				log.parries++;			// Increase the current parry count
				log.totalParries++;		// Increase the total parry count

				// Example: three parries in a row raise "comment_great" and then
				// "comment_perfect"; a fourth raises nothing. An Evade always replaces this with
				// the dodge comment.
				if(log.parries == 2)
					comment				= "comment_great";	// at 2 parries
				else if(log.parries == 3)
					comment				= "comment_perfect";	// at 3 parries

				// Check for dodge
				if(hitEvent.contactType == WeaponContacts.WeaponContactType.Evade)
					comment			= "comment_greatDodge";
			}
			else // blocks
			{
				log.parries			= 0; // Clear the parry count
		
				if(hitEvent.contactType == WeaponContacts.WeaponContactType.Block)
				{
					log.blocks++;
					// From the second block in a row onward, each block raises the early-block
					// comment.
					if(log.blocks > 1)
						comment				= "comment_earlyBlock";
				}
				else
					log.blocks = 0;
			}
		}
		else if(!isDefensive)
			log.parries = 0;

		if(!string.IsNullOrEmpty(comment))
			onComment.Invoke(receiver, comment);
	}

	private void AwardPoints(CombatHitEvent hitEvent)
	{
		var attacker		= hitEvent.attacker;
		var log				= playerLogs[attacker];

		// Only Block and Hit contacts score, and the points go to the attacker. Every other
		// contact leaves points at 0. An EvadedCounter uses the special values.
		var isCounter		= FightingInput.IsCounterAction(hitEvent.combatAction);
		var isSpecial		= hitEvent.combatAction == CombatActionType.EvadedCounter;

		float points		= 0;
		string comment		= string.Empty;
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Block)
		{
			if(isCounter)
			{
				if(!isSpecial)
				{
					points = BLOCK_COUNTER;
					comment = "comment_counter";
				}
				else
				{
					comment = "comment_counter";
					points = BLOCK_COUNTER_SPECIAL;
				}
			}
			else
				points = BLOCK;
		}
		else if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
		{
			if(isCounter)
			{
				if(!isSpecial)
				{
					comment = "comment_counter";
					points = HIT_COUNTER;
				}
				else
				{
					comment = "comment_specialCounter";
					points = HIT_COUNTER_SPECIAL;
				}
			}
			else
				points = HIT;

			// At a ratio of 1 the base value is kept unchanged by the 1.2 power.
			float ratio = hitEvent.weaponDamage/hitEvent.initialDamage;

			float curve = Mathf.Pow(ratio, 1.2f); //Apply a slight curve to the ratio to give less reward the more powerful the weapon is

			points *= curve;
		}
		
		var valueModifier = GetDifficultyMultiplier();
		points *= valueModifier;

		// Rounds up to a multiple of five. Example: a plain Hit at ratio 1 on Normal gives 50 ×
		// 1.25 = 62.5, ceil(12.5) = 13, so 65; a Block on Normal gives 12.5, which rounds to 15.
		var score = Mathf.Ceil(points/5.0f)*5;
		var scoreAdd = (int)score;
		log.score += scoreAdd;

		// Update our listeners
		UpdateScore(attacker);
		// UpdateScore fires even for zero points, but onScoreAwarded fires only for a positive
		// award.
		if(scoreAdd > 0)
			onScoreAwarded.Invoke(attacker, scoreAdd);

		if(!string.IsNullOrEmpty(comment))
			onComment.Invoke(attacker, comment);
	}

	private float GetDifficultyMultiplier()
	{
		float value = 1.0f;

		switch(difficulty.currentMode)
		{
			case DifficultyGUI.Mode.Easy:
				value = easyMultiplier;
				break;
			case DifficultyGUI.Mode.Normal:
				value = normalMultiplier;
				break;
			case DifficultyGUI.Mode.Hard:
				value = hardMultiplier;
				break;
			// Any mode other than Normal or Hard scores as Easy.
			default:
				value = easyMultiplier;
				break;
		}

		return value;
	}

	private void UpdateScore(Combatant combatant)
	{
		// The player's reported total adds the static Achievements score; the enemy's total is its
		// log score alone.
		onScoreUpdated.Invoke(combatant, combatant.isPlayer ? playerLogs[combatant].score + Achievements.score : playerLogs[combatant].score);
	}
}
