using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scores for the made-up opponents a leaderboard shows when the player has no friends there.
/// </summary>
public class FakeScoreController : MonoBehaviour
{
	public static FakeScoreController Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// count scores, the same each time for a level and higher on later levels, in steps of 10.
	/// </summary>
	public List<int> CreateFakeScoreList(int levelId, int count)
	{
		System.Random random = new System.Random(levelId);
		int typical = 1000 + levelId * 250;
		List<int> scores = new List<int>();
		for (int i = 0; i < count; i++)
			scores.Add(random.Next(typical / 20, typical / 5) * 10);
		return scores;
	}
}
