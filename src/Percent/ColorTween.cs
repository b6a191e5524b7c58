/*
 * Fades a RawImage from fromColor to toColor along the animation curve, using the image cached in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Percent
{
	public class ColorTween : PercentTween 
	{

		public Color fromColor;
		public Color toColor;

		private RawImage image;

		private Color deltaColor;

		protected override void onTweenStart(float startTime)
		{
			// The delta is from minus to, so at curve value 1 the color is from - (from - to) =
			// to, and at 0 it is from.
			deltaColor = fromColor-toColor;
		}
		protected override void onTween(float startTime)
		{
			Color color = fromColor - deltaColor*animCurve.Evaluate(getProgress(startTime));
			image.color = color;
		}
		protected override void onTweenEnd(float startTime)
		{
			image.color = toColor;
		}

		private void Awake ()
		{
			image = GetComponent< RawImage>();
		}

		internal  override void toEndFrame ()
		{
			image.color = toColor;
		}
	}
}
