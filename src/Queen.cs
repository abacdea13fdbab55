/*
 * TappedState pauses an enemy and holds its Tapped animation for 0.3 s, then returns it to
 * moveState. The Queen uses it when tapped, so a tap stuns her instead of killing her. She moves
 * through QueenPathMovingState with one random point per screen corner. With no turns left she
 * shrinks away once outside the field. A bomb death scatters five eggs around her.
 */
using UnityEngine;
using System.Collections.Generic;

public class TappedState : EnemyState 
{

    protected float timer = 0f;


    protected float duration = 0.3f;

    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        Enemy owner = (Enemy)fsa.Owner;
        owner.animator.SetBool("Tapped", true);
        owner.Pause();
        timer = 0;
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        // timer is reset in OnStateStarted, so each tap gives a full 0.3 s pause.
        timer += Time.deltaTime;

        if (timer >= duration)
        {
            fsa.SetState(((Enemy)fsa.Owner).moveState);
        }

        return StateResult.KeepCurrentState;
	}


    public override void OnStateFinished(FiniteStateAutomaton fsa)
    {
        Enemy owner = (Enemy)fsa.Owner;
        owner.animator.SetBool("Tapped", false);
        owner.Unpause();
    }
}

public class Queen : Enemy 
{
    public static List<List<Vector2>> points = new List<List<Vector2>>()
    {
		new List<Vector2>(){new Vector2(-340f, -310),new Vector2(-380f, -330)},
        new List<Vector2>(){new Vector2(-350f, 310), new Vector2(-370f, 320)},
        new List<Vector2>(){new Vector2(340f, 300), new Vector2(375f, 315)},
        new List<Vector2>(){new Vector2(375f, -310), new Vector2(340f, -295)}
    };
    
    public GameObject egg;
	public int maxEggs;
	public int turns;
    public bool clockwise;

    public int spawnedEggs=0;

    private TappedState tappedState;

	public override void Init()
	{
        clockwise = Random.Range(0, 2) == 1;
        Face();

		List<Vector2> points=new List<Vector2>();
		for(int i=0;i<Queen.points.Count;i++){
			points.Add(Queen.points[i][Random.Range(0,Queen.points[i].Count)]);
		}

        tappedState = new TappedState();

        moveState = new QueenPathMovingState(points);

        base.Init();
	}

    public override void UnpausedState()
	{
		if (fsa.curState is QueenPathMovingState && turns<=0)
        {
            Vector2 field = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
            var offset = 100f;
            if (Mathf.Abs(transform.position.x) > field.x + offset || Mathf.Abs(transform.position.x) < -offset
                || Mathf.Abs(transform.position.y) > field.y + offset || Mathf.Abs(transform.position.y) < -offset)
				TweenScale.Begin(gameObject, 0.2f, new Vector3(0, 0, 0)).AddOnFinished(RemoveSelf);
        }

        base.UnpausedState();
    }

    public override void OnTapUnpausedAction()
	{
        // Taps during the pause are ignored, so the sound and pause do not restart.
        if (!(fsa.curState is TappedState))
        {
            Audio.SoundManager.Singleton.PlaySoundAndForget("Hit");

            fsa.SetState(tappedState);
        }
    }

    public override void GodFingerExplosionAction(float damage)
    {
        // The god-finger explosion squashes the Queen outright, whatever her damage.
        Squash();
    }

    public override void BombDeathAction()
	{
		for (int i = 0; i < 5; i++)
		{
			Audio.SoundManager.Singleton.PlaySoundAndForget("Plant");

			GameObject egg = Helper.InstantiateBug(this.egg, Helper.PointAround (transform.position, 80, 80, i*0.2f), Quaternion.identity, false);
			// Eggs get a sorting order below all the Queen's sprites, so they draw beneath her.
			egg.GetComponent<Egg>().targetSortingOrder = SortingOrder - spriteRenderers.Length;
		}
		base.BombDeathAction();
	}

    /// <summary>
    /// Empty overrides, so these calls do nothing on a Queen.
    /// </summary>
    public override void CustomTarget()
	{
	}

    public override void AvoidFrog(Vector2 target)
    {

    }
}
