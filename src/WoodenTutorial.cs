/// <summary>
/// The tap pointer on the first termite hole in the wood (see DiggerTutorial).
/// </summary>
public class WoodenTutorial : DiggerTutorial
{
	protected override string Key
	{
		get { return "Wooden"; }
	}
}
