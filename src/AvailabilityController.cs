/*
 * Tracks, through one shared instance, which power-up is active in each category and how many
 * power-ups have been used per level and per session. Power-ups fall into two kinds of category.
 * In a replaceable category a new object replaces the live one. A non-replaceable category carries
 * an Available flag. Use and Reset both go through Set, which records the category's active
 * power-up in _currentUsage or clears it. UseReplacable also keeps the live GameObject.
 * CurrentlyOn and ShieldOn read _currentUsage, and OnRestart clears the level state but keeps the
 * session count.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvailabilityController : PauseBehaviour {
	private static AvailabilityController _instance;
	public static AvailabilityController Instance { get { return _instance; } }
	
	[HideInInspector]
	public int powerUpsUsedLevel;
	/// <summary>
	/// The static accessors return 0 when no controller exists, so callers do not need a null
	/// check.
	/// </summary>
	public static int PowerUpsUsedLevel { get { return _instance == null ? 0 : _instance.powerUpsUsedLevel; } }
	[HideInInspector]
	public int powerUpsUsedSession;
	public static int PowerUpsUsedSession { get { return _instance == null ? 0 : _instance.powerUpsUsedSession; } }
	
	[HideInInspector]
	public bool inUsingTwice;
	
	private Dictionary<PowerUpType, ReplacableData> _replacable;
	private Dictionary<PowerUpType, TypeData> _notReplacable;
	/// <summary>
	/// Maps each category to the power-up last marked as active; a category with no entry has
	/// nothing active.
	/// </summary>
	private Dictionary<PowerUpType, PowerUp> _currentUsage;
	
	protected override void Awake() {
		// The first controller is kept, and any later one destroys its own GameObject.
		if (_instance)
			Destroy(gameObject);
		else
			_instance = this;
		
		_replacable = new Dictionary<PowerUpType, ReplacableData>() {
			{
				PowerUpType.FingerEffect,
				new ReplacableData() {
					PowerUps = new List<PowerUp>() {
        				PowerUp.GodFinger,
        				PowerUp.Spray,
        				PowerUp.Katana,
        				PowerUp.ThunderFinger
        			}
				}
			}
		};
		
		_notReplacable = new Dictionary<PowerUpType, TypeData>() {
			{
				PowerUpType.FoodBarrier,
				new TypeData() {
					PowerUps = new List<PowerUp>() {
        				PowerUp.Shield,
        				PowerUp.ElectricShield,
        				PowerUp.SlowShield,
        				PowerUp.RadarShield
        			},
					Available = true
				}
			}
		};
		
		_currentUsage = new Dictionary<PowerUpType, PowerUp>();
	}
	
	public override void OnRestart() {
		// Only the per-level count is reset here; powerUpsUsedSession keeps counting across
		// restarts.
		powerUpsUsedLevel = 0;
		_currentUsage.Clear();
		
		foreach (var data in _notReplacable) {
			data.Value.Available = true;
		}
	}
	
	public bool Available(PowerUp name) {
		return true;
	}
	
	public void Use(PowerUp name) {
		powerUpsUsedLevel++;
		powerUpsUsedSession++;
		Set(name, false);
	}
	
	public void UseReplacable(GameObject powerUpObject) {
		PowerUp name = Helper.GetPowerUpName(powerUpObject.name);
		foreach (var data in _replacable) {
			if (data.Value.PowerUps.Contains(name)) {
				// inUsingTwice becomes true when the new object has the same name as the one it
				// replaces, for example when the same finger effect is used again while it is
				// still live.
				if (data.Value.Current != null && data.Value.Current.name == powerUpObject.name)
					inUsingTwice = true;
				else
					inUsingTwice = false;
			
				// The previous object of this category is destroyed before the new one is stored.
				// Current is null on the first use.
				Destroy(data.Value.Current);
				data.Value.Current = powerUpObject;
				_currentUsage[data.Key] = name;
			}
		}
	}
	
	public void Reset(PowerUp name) {
		Set(name, true);
	}
	
	public bool CurrentlyOn(PowerUp name) {
		// Returns on the first category that contains the name and has an entry, true only for an
		// exact match. For example, asking about SlowShield while Shield is recorded gives false.
		foreach (var data in _notReplacable) {
			if (data.Value.PowerUps.Contains(name) && _currentUsage.ContainsKey(data.Key))
				return _currentUsage[data.Key] == name;
		}
		
		foreach (var data in _replacable) {
			if (data.Value.PowerUps.Contains(name) && _currentUsage.ContainsKey(data.Key))
				return _currentUsage[data.Key] == name;
		}
		
		return false;
	}
	
	public bool ShieldOn() {
		return CurrentlyOn(PowerUp.Shield) || CurrentlyOn(PowerUp.ElectricShield) || CurrentlyOn(PowerUp.SlowShield) || CurrentlyOn(PowerUp.RadarShield);
	}
	
	/// <summary>
	/// Passing false marks the power-up as its category's active one and sets a barrier category
	/// unavailable. Passing true frees the category. Replaceable categories only change
	/// _currentUsage.
	/// </summary>
	private void Set(PowerUp name, bool value) {
		foreach (var data in _notReplacable) {
			if (data.Value.PowerUps.Contains(name)) {
				data.Value.Available = value;
				if (value)
					_currentUsage.Remove(data.Key);
				else
					_currentUsage[data.Key] = name;
			}
		}
		
		foreach (var data in _replacable) {
			if (data.Value.PowerUps.Contains(name)) {
				if (value)
					_currentUsage.Remove(data.Key);
				else
					_currentUsage[data.Key] = name;
			}
		}
	}
}
