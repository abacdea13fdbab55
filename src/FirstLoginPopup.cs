/*
 * Shows the juice granted on sign-in; LoginSecondTime hides that text and raises the button 68
 * units.
 */
using UnityEngine;

public class FirstLoginPopup : MonoBehaviour 
{
	public UILabel description;
	public GameObject btn;

	void Start()
	{
		description.text = string.Format(Localization.Get("lbl_hereYourJuice"), GameSettings.Data.juiceOnSignIn);
	}

	public void LoginSecondTime()
	{
		description.enabled = false;
		btn.transform.localPosition += new Vector3(0, 68, 0);
	}
}
