// The module's tween base (missing from the sources): plays a tween over its duration, shaped by animCurve.
using UnityEngine;
using System.Collections;

namespace Percent
{
	/// <summary>
	/// Base of the module's tweens: play() calls onTweenStart, then onTween each frame until the
	/// duration has passed, then onTweenEnd.
	/// </summary>
	public abstract class PercentTween : MonoBehaviour
	{
		/// <summary>Maps progress (0 to 1) to the tween's share.</summary>
		public AnimationCurve animCurve;
		/// <summary>Seconds the tween takes.</summary>
		public float duration = 0.5f;
		/// <summary>Runs on unscaled time when set.</summary>
		public bool ignoreTimeScale;

		internal void play()
		{
			StartCoroutine (playTween ());
		}

		IEnumerator playTween()
		{
			float startTime = now ();
			onTweenStart (startTime);

			while (getProgress (startTime) < 1)
			{
				onTween (startTime);
				yield return null;
			}

			onTweenEnd (startTime);
		}

		/// <summary>
		/// Elapsed share of the duration since startTime, from 0 to 1.
		/// </summary>
		protected float getProgress(float startTime)
		{
			if (duration <= 0)
				return 1;

			return Mathf.Clamp01 ((now () - startTime) / duration);
		}

		float now()
		{
			return ignoreTimeScale ? Time.unscaledTime : Time.time;
		}

		protected abstract void onTweenStart(float startTime);
		protected abstract void onTween(float startTime);
		protected abstract void onTweenEnd(float startTime);

		/// <summary>
		/// Puts the tween at its end at once.
		/// </summary>
		internal virtual void toEndFrame()
		{
			float startTime = now ();
			onTweenStart (startTime);
			onTweenEnd (startTime);
		}
	}
}
