/// <summary>
/// A state of a FiniteStateAutomaton. The automaton sets owner when the state starts and records
/// the state it came from in previousState, so a state can hand back with SetState(previousState).
/// </summary>
public abstract class BaseState
{
	public object owner;
	public BaseState previousState;

	public virtual void OnStateStarted(FiniteStateAutomaton fsa)
	{
	}

	public virtual StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		return StateResult.KeepCurrentState;
	}

	/// <summary>
	/// Runs while the state is still current, before the switch.
	/// </summary>
	public virtual void OnStateFinishing(FiniteStateAutomaton fsa)
	{
	}

	/// <summary>
	/// Runs after the switch: fsa.curState is already the next state.
	/// </summary>
	public virtual void OnStateFinished(FiniteStateAutomaton fsa)
	{
	}
}
