/*
 * Plays the "Ready Go" intro animation on request. Start sets every clip on M_ReadyGo to speed 0.8
 * and remembers this object's resting local position. The "ReadyGo" message clears the stop flag
 * and starts DoReadyGo. In gameplay mode 0 only, DoReadyGo raises ReadyGoEnable and waits while
 * FlipPageEnable is missing or true. It then plays the sound, moves the object to the origin,
 * plays the animation to its end, restores the position and clears ReadyGoEnable. The
 * "StopReadyGo" message sets the stop flag, restores the position and stops the animation.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ConfigReadyGo : MonoBehaviour
{
	public Animation anim;

	public Vector3 pos;

	/// <summary>
	/// Checked only during the wait for FlipPageEnable. Setting it there makes DoReadyGo clear
	/// ReadyGoEnable and exit.
	/// </summary>
	private bool rgStop = false;

	public void OnEnable()
	{
		Msg.AddListener("ReadyGo", ReadyGo);
		Msg.AddListener("StopReadyGo", StopReadyGo);
	}

	public void OnDisable()
	{
		Msg.RemoveListener("ReadyGo", ReadyGo);
		Msg.RemoveListener("StopReadyGo", StopReadyGo);
	}

	public void Start()
	{
		GameObject gameObject = GameObject.Find("M_ReadyGo");
		anim = gameObject.animation;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(anim);
		while (enumerator.MoveNext())
		{
			AnimationState animationState = (AnimationState)RuntimeServices.Coerce(enumerator.Current, typeof(AnimationState));
			animationState.speed = 0.8f;
		}
		pos = base.gameObject.transform.localPosition;
	}

	public void StopReadyGo()
	{
		DoStopReadyGo();
	}

	public void DoStopReadyGo()
	{
		rgStop = true;
		base.gameObject.transform.localPosition = pos;
		anim.Stop();
	}

	public void ReadyGo()
	{
		rgStop = false;
		StartCoroutine_Auto(DoReadyGo());
	}

	public IEnumerator DoReadyGo()
	{
		if (GlSingleton.I().GetInt("CurrentGamePlay") == 0)
		{
			GlSingleton.I().ReReg("ReadyGoEnable", true);
			// Polled every 0.01 s. The wait ends only once FlipPageEnable exists and is false.
			while (!GlSingleton.I().Cont("FlipPageEnable") || GlSingleton.I().GetBoolean("FlipPageEnable"))
			{
				if (rgStop)
				{
					GlSingleton.I().ReReg("ReadyGoEnable", false);
					yield break;
				}
				yield return new WaitForSeconds(0.01f);
			}
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(gameObject, "ReadyGoSound");
			base.gameObject.transform.localPosition = Vector3.zero;
			anim.Rewind();
			anim.Play();
			// A stop request ends this loop through anim.Stop rather than through rgStop, because
			// Stop makes isPlaying false.
			while (anim.isPlaying)
			{
				yield return new WaitForSeconds(0.01f);
			}
			base.gameObject.transform.localPosition = pos;
			GlSingleton.I().ReReg("ReadyGoEnable", false);
		}
		yield break;
	}

	public void Main()
	{
	}
}
