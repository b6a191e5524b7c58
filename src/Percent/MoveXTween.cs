// The module's move tween (missing from the sources): moves its transform's local x to targetLocalX.
using UnityEngine;

namespace Percent
{
	/// <summary>
	/// Moves its transform's local x from where it is at the start to targetLocalX.
	/// </summary>
	public class MoveXTween : PercentTween
	{
		/// <summary>Local x at the end; AnimationManager sets it before each play.</summary>
		public float targetLocalX;

		private float fromLocalX;

		protected override void onTweenStart(float startTime)
		{
			fromLocalX = transform.localPosition.x;
		}

		protected override void onTween(float startTime)
		{
			setLocalX (fromLocalX + (targetLocalX - fromLocalX) * animCurve.Evaluate (getProgress (startTime)));
		}

		protected override void onTweenEnd(float startTime)
		{
			setLocalX (targetLocalX);
		}

		private void setLocalX(float x)
		{
			Vector3 pos = transform.localPosition;
			pos.x = x;
			transform.localPosition = pos;
		}
	}
}
