/*
 * Base behaviour for store entries that grant juice once. A click checks network reachability and
 * the shared press gate, adds bonusJuiceValue to the inventory and hides the entry. After
 * delayForCongrat seconds it asks storeScreen to show a congratulation popup. Subclasses set
 * bonusJuiceValue and needToDisable before calling the base methods.
 */
using UnityEngine;

public class FreeJuiceItem : MonoBehaviour
{
	public UILabel bonusJuice;
	public GameObject storeScreen;
	public PressableAvaibling pressAvaible;
	
	protected bool needToDisable = false;
	protected int bonusJuiceValue = 100;
	
	public float delayForCongrat = 2.0f;
	
	protected virtual void OnEnable()
	{
		if(needToDisable)
			ItemOff();
	}
	
	protected virtual void Start()
	{
		bonusJuice.text = "+" + bonusJuiceValue;
	}
	
	protected virtual bool Click()
	{
		if(FacebookController.Instance.isNetworkReachable() && pressAvaible.canPressButtons)
		{
			pressAvaible.TurnOffButtonsPressable();
			
			Inventory.Instance.AddJuice(bonusJuiceValue);
			
			Invoke("OpenCongrat", delayForCongrat);
			
			ItemOff();
			return true;
		}
		return false;
	}
	
	void ItemOff()
	{
		gameObject.SetActive(false);
		// Repositioning the parent UITable closes the gap left by the hidden entry.
		transform.parent.GetComponent<UITable>().Reposition();
	}
	
	void OpenCongrat()
	{
		storeScreen.SendMessage("OpenCongrat",bonusJuiceValue);
	}

}
