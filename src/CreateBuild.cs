/*
 * A building that holds a level, finds its child UI button when none is assigned, sets up its
 * collider on Start, and takes its name from the factory-name lookup by Uid.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class CreateBuild : BaseBuild
{
	[SerializeField]
	private UIControlButton uiEvent;
	[Header("Create Build Option")]
	private int buildLevel = 1;

	public int BuildLevel
	{
		get { return buildLevel; }
		set { buildLevel = value; }
	}

	protected override void Start()
	{
		base.Start();
		if (uiEvent == null)
		{
			uiEvent = GetComponentInChildren<UIControlButton>();
		}

		SetCol();
	}

	public override void SetCol()
	{
		base.SetCol();
	}

	protected override void ChangeLan()
	{
		BuildName = SingletonGeneric<GameDataBase>.Instance.GetCreateFactoryName(Uid);
	}
}
