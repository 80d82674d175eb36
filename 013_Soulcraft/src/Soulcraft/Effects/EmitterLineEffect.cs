/*
 * Places copies of a named particle effect at even steps along a line and keeps them there.
 * Activate starts the parent at the start point and fills the child array. Run then moves every
 * child to follow the current StartPosition and EndPosition, and Deactivate stops the children's
 * emitters before the parent.
 */
using Delta.Rendering.Effects;
using Delta.Rendering.Effects.Emitters;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Effects;

public class EmitterLineEffect : ParticleEffect
{
    /// <summary>
    /// One child effect per step. It stays null until the static Activate fills it, and while it is
    /// null Run and Deactivate skip their child loops.
    /// </summary>
    EditorEffect[] effects;

    float currentDot;
    bool moveFromStartToEnd;
    
    public static EditorEffect Activate(string effectName, Vector startPosition, Vector endPosition, int steps)
    {
        EditorEffect effect = EditorEffect.Activate(effectName, startPosition, true, true);
        EmitterLineEffect line = effect.Effect as EmitterLineEffect;
        line.StartPosition = startPosition;
        line.EndPosition = endPosition;
        line.effects = new EditorEffect[steps];
        for (int i = 0; i < steps; i++)
        {
            // The fraction i/steps never reaches 1, so with steps = 4 the children sit at 0, 0.25,
            // 0.5 and 0.75 of the way along, and none sits at EndPosition.
            float currentDot = ((float)i / (float)steps);
            Vector currentPos = startPosition + (endPosition - startPosition) * currentDot;
            line.effects[i] = EditorEffect.Activate(effectName, currentPos);
        }

        return effect;
    }

    public Vector StartPosition { get; set; }
    public Vector EndPosition { get; set; }

    public EmitterLineEffect(string setEffectName)
        : base(setEffectName)
    {
    }

    public override void Deactivate()
    {
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                if (effects[i] != null)
                {
                    effects[i].Effect.StopEmitters();
                }
            }
        }
        base.Deactivate();
    }

    public override void Run()
    {
        if (effects == null || IsActive == false)
            return;

        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i] != null)
            {
                float currentDot = ((float)i / (float)effects.Length);
                Vector currentPos = StartPosition + (EndPosition - StartPosition) * currentDot;
                if (!effects[i].Effect.IsActive)
                {
                    // A stopped child is passed back to EditorEffect.Activate at its point instead
                    // of being recreated.
                    EditorEffect.Activate(effects[i], currentPos);
                }
                else
                {
                    effects[i].Effect.Position = currentPos;
                }
            }
        }
    }
}
