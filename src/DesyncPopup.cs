/*
 * Lets the player choose between local and cloud progress when they disagree, showing level and
 * juice for each and broadcasting DesyncLocal or DesyncCloud before closing. Labels are refilled
 * at start and whenever UpdateDesyncPopup is broadcast while the popup is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class DesyncPopup : Popup {

	public UILabel description;
	public UILabel localLevel;
	public UILabel localJuice;
	public UILabel cloudLevel;
	public UILabel cloudJuice;

	/// <summary>
	/// Maps the game's language codes to .NET culture names for the sync date; a language missing
	/// here makes UpdateLabels throw KeyNotFoundException.
	/// </summary>
	Dictionary<string, string> cultureInfoKeys = new Dictionary<string, string> { { "en", "en-US" }, { "de", "de-DE" }, { "pt", "pt-BR" }, { "es", "es-ES" }, { "ru", "ru-RU" }, { "ua", "uk-UA" } };
	
	public void Local()
	{
		Messenger.Broadcast("DesyncLocal");	
		SM_ClosePopup ();
	}

	public void Cloud()
	{
		Messenger.Broadcast("DesyncCloud");
		SM_ClosePopup ();
	}
	
	// Use this for initialization
	void Start () 
	{
		UpdateLabels();
	}

	void OnEnable()
	{
		Messenger.AddListener("UpdateDesyncPopup", UpdateLabels);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("UpdateDesyncPopup", UpdateLabels);
	}
		
	void UpdateLabels()
	{
		CultureInfo culture = new CultureInfo(cultureInfoKeys[GameSettings.Instance.GetCurrentLanguage()]);
		// The description needs both local and cloud data and is left unchanged if either is
		// missing; each column below is filled on its own.
		if (ProgressSyncer.Instance.currentProgressData != null && ProgressSyncer.Instance.progressResponse != null && ProgressSyncer.Instance.progressResponse.progressData != null)
		{
			// The date prints as a two-digit day, the month name abbreviated in that culture, and
			// a four-digit year.
			description.text =  string.Format(Localization.Get("lbl_desyncPopupDescription"), ProgressSyncer.Instance.currentProgressData.LastCompletedLevel, ProgressSyncer.Instance.progressResponse.progressData.SyncTime.ToString("dd MMM yyyy", culture), ProgressSyncer.Instance.progressResponse.progressData.LastCompletedLevel.ToString());
		}
		
		if (ProgressSyncer.Instance.currentProgressData != null)
		{
			localLevel.text = ProgressSyncer.Instance.currentProgressData.LastCompletedLevel.ToString();
			localJuice.text = ProgressSyncer.Instance.currentProgressData.juice.ToString();
		}

		if (ProgressSyncer.Instance.progressResponse != null && ProgressSyncer.Instance.progressResponse.progressData != null)
		{
			cloudLevel.text = ProgressSyncer.Instance.progressResponse.progressData.LastCompletedLevel.ToString();
			cloudJuice.text = ProgressSyncer.Instance.progressResponse.progressData.juice.ToString();
		}
	}
}
