/*
 * A pooled pickup that checks each frame whether the hero is within 0.32 units horizontally. On
 * first contact it applies its type (HP calls Heal with 1, TIME adds 5 to remainTime, COIN adds
 * nothing here), plays the collect animation and returns to the pool after one second.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	public Sprite[] m_spriteTemplate;
	private bool destroying;
	public enum TYPE { COIN, HP, TIME};
	private TYPE type;
	private ParticleSystem particle;

	void Start()
	{
		this.particle = this.GetComponentInChildren<ParticleSystem>();
	}
	void OnDespawned()
	{
		destroying = false;
	}
	void OnSpawned()
	{
		animation.Play("CoinIdle");
		if(this.particle != null)
			this.particle.loop = true;
	}

	public void SetType(TYPE t)
	{
		SpriteRenderer renderer = GetComponentInChildren<SpriteRenderer>();
		type = t;
		renderer.sprite = m_spriteTemplate[(int)type];

	}

	void Update()
	{
		Vector3 targetPos = GameManager.Instance.m_Hero.Position;
		if(destroying == false)
		{
			if(Mathf.Abs(targetPos.x - this.transform.position.x) < 0.32f)
			{
				if(type == TYPE.HP)
				{
                    GameManager.Instance.m_Hero.Heal(1f, true);
				}
				else if(type == TYPE.TIME)
				{
					GameManager.Instance.remainTime += 5;
				}
				animation.Play ("Coin");
				EffectPool.Destroy(this.gameObject, 1f);
				// This stays set until OnDespawned clears it, so each spawn collects only once.
				destroying = true;
				if(this.particle != null)
					this.particle.loop = false;
			}
		}
	}
}
