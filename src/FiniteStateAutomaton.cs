/// <summary>
/// Runs one state at a time for its owner (an enemy or the frog); Step is called every frame.
/// </summary>
public class FiniteStateAutomaton
{
	public object Owner { get; private set; }

	/// <summary>
	/// May be cleared by a state before SetState, so the state it leaves is not recorded as the one
	/// to return to.
	/// </summary>
	public BaseState curState { get; set; }

	public FiniteStateAutomaton(object owner)
	{
		Owner = owner;
	}

	/// <summary>
	/// Order of a switch: the old state's OnStateFinishing, the new state becomes current and
	/// records the old one as previousState, the old state's OnStateFinished (which may change
	/// that link), then the new state's OnStateStarted. Going back to the state the current one
	/// came from keeps that state's own link, so states never return to each other in a loop. A
	/// null state is ignored.
	/// </summary>
	public void SetState(BaseState state)
	{
		if (state == null)
		{
			return;
		}

		BaseState old = curState;
		if (old != null)
		{
			old.OnStateFinishing(this);
		}

		curState = state;
		state.owner = Owner;
		if (old != null && old != state && old.previousState != state)
		{
			state.previousState = old;
		}

		if (old != null)
		{
			old.OnStateFinished(this);
		}
		state.OnStateStarted(this);
	}

	public void Step()
	{
		if (curState != null)
		{
			curState.OnStateWorking(this);
		}
	}
}
