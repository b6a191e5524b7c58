/*
 * Drives the popup's show and hide tweens. Each pass first copies ignoreTimeScale into a tween
 * before using it. All but the last two tweens are treated as horizontal moves whose target X
 * comes from the ViewManager. The second-to-last tween always runs, and the last runs only in
 * HORIZONTAL mode.
 */
using UnityEngine;

namespace Percent
{
	public class AnimationManager : MonoBehaviour
	{
		
        public ViewManager viewManager;
		public PercentTween[] showTweens;
		public PercentTween[] hideTweens;

		public bool ignoreTimeScale = true;

		internal void playShowAnimation()
		{
			viewManager.setPosToShowPos ();

			// Needs at least two tweens, and every tween below Length-2 must be a MoveXTween or
			// the cast throws, with showAnimXes holding that many entries. With five tweens in
			// HORIZONTAL mode, 0 and 1 move, 2 is skipped, and 3 and 4 play.
			for(int i =0; i< showTweens.Length-2; i++)
			{
				if(i.Equals(2) && CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
					continue;
				
				showTweens[i].ignoreTimeScale = ignoreTimeScale;
				((MoveXTween)showTweens[i]).targetLocalX = viewManager.showAnimXes[i];
				showTweens[i].play();
			}

			showTweens[showTweens.Length-2].ignoreTimeScale = ignoreTimeScale;
			showTweens [showTweens.Length-2].play ();

			if(CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
			{
				showTweens[showTweens.Length-1].ignoreTimeScale = ignoreTimeScale;
				showTweens [showTweens.Length-1].play ();
			}
			
		}
		internal void playHideAnimation()
		{
			for(int i =0; i< hideTweens.Length-2; i++)
			{
				if(i.Equals(2) && CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
					continue;
				
				hideTweens[i].ignoreTimeScale = ignoreTimeScale;
				((MoveXTween)hideTweens[i]).targetLocalX = viewManager.hideAnimXes[i];
				hideTweens[i].play();
			}

			hideTweens[hideTweens.Length-2].ignoreTimeScale = ignoreTimeScale;
			hideTweens [hideTweens.Length-2].play ();

			if(CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
			{
				hideTweens[hideTweens.Length-1].ignoreTimeScale = ignoreTimeScale;
				hideTweens [hideTweens.Length-1].play ();
			}
		}

		internal void showAnimationToEnd()
		{
			viewManager.setPosToShowPos ();

			// Snaps each tween to its final frame instead of animating it, and index 2 is not
			// skipped here in either mode.
			for(int i =0; i< showTweens.Length-2; i++)
			{
				showTweens[i].ignoreTimeScale = ignoreTimeScale;
				((MoveXTween)showTweens[i]).targetLocalX = viewManager.showAnimXes[i];
				showTweens[i].toEndFrame();
			}

			showTweens[showTweens.Length-2].ignoreTimeScale = ignoreTimeScale;
			showTweens [showTweens.Length-2].toEndFrame ();

			if(CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
			{
				showTweens[showTweens.Length-1].ignoreTimeScale = ignoreTimeScale;
				showTweens [showTweens.Length-1].toEndFrame ();
			}
		}
		internal void hideAnimationToEnd()
		{
			// Jumps every hide tween to its end, including the last one, in either mode.
			for(int i =0; i< hideTweens.Length; i++)
				hideTweens[i].toEndFrame();
		}

	}
}
