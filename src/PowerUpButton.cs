using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A power-up's button in a level: shows the stock (or the juice price when there is none) and
/// uses the power-up through its activator on a tap, or on a drop for the mine. Without stock or
/// juice it opens the mini store. A power-up the player does not have yet keeps its button
/// hidden until loot flies to it.
/// </summary>
public class PowerUpButton : MonoBehaviour
{
	/// <summary>
	/// Every button of the level, hidden ones too.
	/// </summary>
	public static List<PowerUpButton> allButtons = new List<PowerUpButton>();

	public PowerUp powerUp;
	// Buttons that sit on the table; frozen bugs under them die at once.
	public bool IsTablePowerUp;
	// The mine: dragged from the button and dropped on the table.
	public bool draggable;

	// Activator of the power-up; the one on this object if empty (the mine's must be here).
	public PowerUpActivator activator;
	// Frog and shield buttons: the slot that must be free and that is passed to the activator.
	public PowerUpSlot slot;
	// UISprite child filled by timed effects, which send OnTimerOn/OnTimerOff here.
	public GameObject timer;
	public UILabel amountLabel;
	public UILabel priceLabel;
	// Mini store prefab (named "NewMiniStore").
	public GameObject miniStorePopup;

	Vector3 startPosition;
	bool dragged;

	void Awake()
	{
		allButtons.Add(this);
		if (activator == null)
			activator = GetComponent<PowerUpActivator>();
		startPosition = transform.localPosition;
		if (timer != null)
			timer.SetActive(false);
	}

	void OnDestroy()
	{
		allButtons.Remove(this);
	}

	void Start()
	{
		if (Inventory.Instance != null && !Inventory.Instance.Unlocked(powerUp) && Inventory.Instance.GetAmount(powerUp) == 0)
			gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Inventory.OnPowerUpAmountChanged += OnAmountChanged;
		Refresh();
	}

	void OnDisable()
	{
		Inventory.OnPowerUpAmountChanged -= OnAmountChanged;
	}

	void OnAmountChanged(PowerUp name)
	{
		if (name == powerUp)
			Refresh();
	}

	void Refresh()
	{
		if (Inventory.Instance == null)
			return;
		int amount = Inventory.Instance.GetAmount(powerUp);
		if (amountLabel != null)
		{
			amountLabel.text = amount.ToString();
			amountLabel.enabled = amount > 0;
		}
		if (priceLabel != null)
		{
			priceLabel.text = Inventory.Instance.GetPrice(powerUp).ToString();
			priceLabel.enabled = amount == 0;
		}
	}

	void OnClick()
	{
		if (!draggable)
			Use();
	}

	void OnDrag(Vector2 delta)
	{
		if (draggable && LevelController.Instance != null && LevelController.Instance.Unpaused)
		{
			dragged = true;
			// The delta is in screen pixels, a world unit each under the game camera; the button's panel is scaled, so the
			// button is moved in the world to stay under the finger.
			transform.position += new Vector3(delta.x, delta.y, 0);
		}
	}

	void OnDragEnd()
	{
		if (dragged)
		{
			dragged = false;
			Use();
			transform.localPosition = startPosition;
		}
	}

	void Use()
	{
		LevelController level = LevelController.Instance;
		if (level == null || !level.Unpaused || activator == null || (slot != null && !slot.IsFree))
			return;
		if (!Inventory.Instance.Available(powerUp) && !Inventory.Instance.AvailableWithJuice(powerUp))
		{
			OpenMiniStore();
			return;
		}

		Inventory.Instance.Use(powerUp);
		activator.SetTimer(timer);
		activator.ActivatePowerUp(slot != null ? slot.gameObject : null);
	}

	/// <summary>
	/// The level waits while the store is open; closing it resumes, and a purchase resumes when
	/// its congratulations popup closes.
	/// </summary>
	void OpenMiniStore()
	{
		if (miniStorePopup == null || PopupStack.Instance == null)
			return;
		LevelController.Instance.Pause();
		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, miniStorePopup);
		Popup p = popup.GetComponent<Popup>();
		if (p != null)
			p.onCancel += ResumeAfterStore;
		Messenger.Broadcast("OnMiniStoreFromPowerUpBtn");
		PopupStack.Instance.OpenPopup(popup);
	}

	void ResumeAfterStore()
	{
		if (LevelController.Instance.state == LevelState.Paused && !PauseMenu.Instance.Pause && !PopupStack.popupsOpen)
			LevelController.Instance.Unpause();
	}

	void OnTimerOn()
	{
		if (timer != null)
			timer.SetActive(true);
	}

	void OnTimerOff()
	{
		if (timer != null)
			timer.SetActive(false);
	}

	void LootComing()
	{
		Refresh();
	}

	void LootArrived()
	{
		Refresh();
	}
}
