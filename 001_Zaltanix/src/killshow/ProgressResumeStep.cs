/*
 * Decides whether the main tutorial should resume from the owner's TutorialController progress.
 */
using zaltanix.tutorial;
using zaltanix.tutorial.actions;

using HutongGames.PlayMaker;

namespace zaltanix.killshow
{
    [ActionCategory("MainTutorialResume")]
    public class ProgressResumeStep : ResumableTutorialStep
    {
        public FsmInt maxProgressLevel;

        /// <summary>
        /// Returns true only when progress is at most maxProgressLevel and is not 100000. With a
        /// maximum of 5, progress 5 returns true and progress 6 returns false.
        /// </summary>
        public override bool ShouldResume()
        {
            var tutorialController = Owner.GetComponent<TutorialController>();
            int progress = tutorialController.GetProgress();
            if(progress > maxProgressLevel.Value || progress == 100000)
            {
                return false;
            }

            return true;
        }
    }
}
