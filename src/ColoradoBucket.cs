/*
 * Keeps one shared instance of a panel that rises 150 units and shows a screen border while
 * counted enemies remain. It slides back down once the count reaches zero. Start records the
 * resting and raised positions, so TurnOn and TurnOff need Start to have run first.
 */
using UnityEngine;

public class ColoradoBucket : PauseBehaviour
{
	private static ColoradoBucket _instance;

	public GameObject screenBorder;

	private Vector2 from;
	private Vector2 to;

	private int amount;

	public static ColoradoBucket Instance
	{
		get
		{
			return _instance;
		}
	}

	public void TurnOn()
	{
		screenBorder.SetActive(true);
		TweenPosition.Begin(gameObject, 0.5f, to);
	}

	public void TurnOff()
	{
		screenBorder.SetActive(false);
		TweenPosition.Begin(gameObject, 0.5f, from);
	}

	public void Setup(int amount)
	{
		this.amount += amount;
		TurnOn();
	}

	public void ColoradoDied()
	{
		amount--;
		// Only an exact zero hides it. For example, after Setup(2), the second death brings amount
		// to 0 and lowers the panel.
		if(amount == 0)
		{
			TurnOff();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if(_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	void Start()
	{
		UIWidget widget = GetComponent<UIWidget>();
		widget.bottomAnchor.target = null;
		widget.topAnchor.target = null;
		widget.leftAnchor.target = null;
		widget.rightAnchor.target = null;

		from = transform.position;
		to = from;
		to.y += 150;
	}

	public override void OnRestart()
	{
		amount = 0;
		screenBorder.SetActive(false);
		TweenPosition.Begin(gameObject, 0.5f, from);
	}
}
