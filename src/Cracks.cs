/*
 * Each UpdateSprite call shows the next sprite in order and hides the rest; past the last one it
 * does nothing.
 */
using UnityEngine;

public class Cracks : MonoBehaviour {
	public SpriteRenderer[] sprites;
	private int currentIndex = 0;
	
	public void UpdateSprite() {
		if (currentIndex < sprites.Length) {
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].gameObject.SetActive(i == currentIndex);
			}
			currentIndex++;
		}
	}
}
