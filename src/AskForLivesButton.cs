using UnityEngine;

/// <summary>
/// The get-lives popup's button that asks the Facebook friends for lives; FacebookController signs
/// the player in first when needed.
/// </summary>
public class AskForLivesButton : MonoBehaviour
{
	public void AskForLives()
	{
		FacebookController.Instance.AskForExtraLife();
	}
}
