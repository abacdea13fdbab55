/// <summary>
/// What a state's OnStateWorking asks of the automaton; states switch by calling SetState
/// themselves, so staying is the only answer.
/// </summary>
public enum StateResult
{
	KeepCurrentState
}
