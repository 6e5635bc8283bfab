/*
 * Drives an AI soldier's upper-body animation from the shooting and reloading flags that the root
 * ViralAiController sets. Awake puts the shoot and reload clips on additive layer 5, masked from
 * hitTransform down. Each frame, Update keeps TopLocomotion blended in and picks reload over shoot
 * over idle. SwitchRagdoll, reached by message broadcast, freezes or restores every animation
 * state.
 */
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
		driver = (ViralAiController)transform.root.GetComponent(typeof(ViralAiController));
		animation[shootAnimation.name].AddMixingTransform(hitTransform);
		animation[reloadAnimation.name].AddMixingTransform(hitTransform);
		animation[shootAnimation.name].blendMode = AnimationBlendMode.Additive;
		animation[reloadAnimation.name].blendMode = AnimationBlendMode.Additive;
		animation[shootAnimation.name].layer = 5;
		animation[reloadAnimation.name].layer = 5;
		animation[shootAnimation.name].wrapMode = WrapMode.Once;
		// Reload loops because Update keeps cross-fading to it for as long as the driver's
		// reloading flag stays set, and Shoot holds that flag for reloadTime.
		animation[reloadAnimation.name].wrapMode = WrapMode.Loop;
		animation.SyncLayer(5);
	}

	public virtual void Update()
	{
		animation.Blend("TopLocomotion", 1f, Time.deltaTime * 10f);
		if (driver.reloading)
		{
			animation.CrossFade(reloadAnimation.name);
			return;
		}
		if (driver.shooting)
		{
			animation.CrossFade(shootAnimation.name);
			return;
		}
		animation.Blend(idleAnimation.name, 0.5f, Time.deltaTime * 5f);
	}

	public virtual void SwitchRagdoll(int on)
	{
		if (on == 0)
		{
			foreach (AnimationState state in animation)
			{
				state.speed = 1f;
				state.weight = 1f;
			}
			return;
		}

		foreach (AnimationState state in animation)
		{
			state.speed = 0f;
			state.weight = 0f;
		}
	}

	public virtual void Main()
	{
	}
}
