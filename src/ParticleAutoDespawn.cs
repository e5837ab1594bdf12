using UnityEngine;
using Lean.Pool;

/// <summary>
/// Returns a particle to the Lean pool, or only deactivates it, once it finishes playing.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutoDespawn : MonoBehaviour {

	public bool OnlyDeactivate;
	public bool UnscaledTimeParticle;
	[SerializeField]
	private ParticleSystem Par;

	private float timeCheck = 0.0f;

	void Awake()
	{
		if(Par == null)
		{
			Par = GetComponent<ParticleSystem>();
		}
	}

	void OnDisable()
	{
		timeCheck = 0.0f;
	}

	void Despawn()
	{
		// 유니티 시간이 0으로 되도록 작성된 코드가 있는데 disable할 때 1초 후 풀링하도록 해놓으면
		// 해당 루틴이 시간이 0일 때 실행된다. 그래서 즉시 풀링으로 변경
		LeanPool.Despawn(gameObject, 0);
	}
	// Update is called once per frame
	void LateUpdate ()
	{
		// When time is almost paused, unscaled-time particles are stepped by hand and despawned
		// (or only deactivated) after their main duration.
		if(Time.timeScale < 0.01f && UnscaledTimeParticle)
		{
			Par.Simulate(Time.unscaledDeltaTime, true, false);
			timeCheck += Time.unscaledDeltaTime;
			if(timeCheck > Par.main.duration)
			{
				if(OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else
				{
					Despawn();
				}
			}
		}
		// Under normal time, waits until the system and its children are no longer alive.
		if(Time.timeScale > 0.01f && !Par.IsAlive(true))
		{
			if(OnlyDeactivate)
			{
				gameObject.SetActive(false);
			}
			else
			{
				Despawn();
			}
		}
	}
}
