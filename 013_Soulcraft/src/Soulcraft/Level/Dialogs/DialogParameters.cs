/*
 * Bundle of settings handed to DialogScene: the steps to play, fade, delay, pause and freeze
 * options, an auto-continue time, fog values and an action that runs once the scene closes.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Trigger;

namespace Soulcraft.Level.Dialogs
{
    public class DialogParameters
    {
        
        public IList<DialogStep> DialogSteps;

        public float FadeInTime;

        public bool FadeFromBlack;

        public float FirstDialogDelay;
        
        public bool EnablePause;
        
        public bool EnableFreeze;

        public float AutoContinueTime;

        public bool RenderAllEffects;

        public float CachedFogEndDistance;
        public float FogEndDistanceOverride;

        public TriggerAction DialogEndAction;
    }
}
