using System;
using UnityEngine;

[Serializable]
public class ViraTopAiAnimator : MonoBehaviour
{
	public AnimationClip shootAnimation;

	public AnimationClip reloadAnimation;

	public AnimationClip idleAnimation;

	public Transform hitTransform;

	private ViralAiController driver;

	public virtual void Awake()
	{
		driver = (ViralAiController)base.transform.root.GetComponent(typeof(ViralAiController));
		base.animation[(this.shootAnimation).name].AddMixingTransform(hitTransform);
		base.animation[(this.reloadAnimation).name].AddMixingTransform(hitTransform);
		base.animation[(this.shootAnimation).name].blendMode = AnimationBlendMode.Additive;
		base.animation[(this.reloadAnimation).name].blendMode = AnimationBlendMode.Additive;
		base.animation[(this.shootAnimation).name].layer = 5;
		base.animation[(this.reloadAnimation).name].layer = 5;
		base.animation[(this.shootAnimation).name].wrapMode = WrapMode.Once;
		base.animation[(this.reloadAnimation).name].wrapMode = WrapMode.Loop;
		base.animation.SyncLayer(5);
	}

	public virtual void Update()
	{
		base.animation.Blend("TopLocomotion", 1f, Time.deltaTime * 10f);
		if (driver.reloading)
		{
			base.animation.CrossFade((reloadAnimation).name);
			return;
		}
		if (driver.shooting)
		{
			base.animation.CrossFade((shootAnimation).name);
			return;
		}
		base.animation.Blend((idleAnimation).name, 0.5f, Time.deltaTime * 5f);
	}

	public virtual void SwitchRagdoll(int on)
	{
		if (on == 0)
		{
			foreach (AnimationState state in base.animation)
			{
				state.speed = 1f;
				state.weight = 1f;
			}
			return;
		}

		foreach (AnimationState state in base.animation)
		{
			state.speed = 0f;
			state.weight = 0f;
		}
	}

	public virtual void Main()
	{
	}
}
