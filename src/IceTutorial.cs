/// <summary>
/// The tap pointer on the first ice crack (see DiggerTutorial).
/// </summary>
public class IceTutorial : DiggerTutorial
{
	protected override string Key
	{
		get { return "Ice"; }
	}
}
