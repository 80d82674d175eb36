/*
 * Draws an animated level-up graphic near the centre of the screen and fades it out. Activate
 * rewinds the animation and resets the timer. Update must then run every frame to set the alpha,
 * draw, and advance the timer by Time.Delta, until it turns itself off. Preload draws the material
 * once per instance.
 */
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Effects;

public class LevelUpFontEffect
{
    const float LevelUpEffectFadeOutTime = 2.0f;
    const float LevelUpEffectFadeTime = 0.5f;

    bool playIngameLevelUpEffect;
    float currentLevelUpEffectTime = 0.0f;
    Material2DColored levelUpEffectMaterial;

    public bool Preloaded
    {
        get;
        private set;
    }

    public LevelUpFontEffect()
    {
        levelUpEffectMaterial = new Material2DColored("LevelUpFont");
        levelUpEffectMaterial.DrawLayer = RenderLayer.Text;

        Preloaded = false;
    }

    public void Activate()
    {
        playIngameLevelUpEffect = true;
        currentLevelUpEffectTime = 0.0f;
        levelUpEffectMaterial.SetAnimationFrame(0);
        levelUpEffectMaterial.AnimationSpeed = 20;
        levelUpEffectMaterial.StopAnimation();
        levelUpEffectMaterial.StartAnimation();
    }

    public void Update()
    {
        if (playIngameLevelUpEffect)
        {
            // After more than 2.5 s in total, the effect stops and is left fully transparent.
            if (currentLevelUpEffectTime > LevelUpEffectFadeOutTime + LevelUpEffectFadeTime)
            {
                playIngameLevelUpEffect = false;
                levelUpEffectMaterial.BlendColor.A = 0;
            }
            else if (currentLevelUpEffectTime > LevelUpEffectFadeTime)
            {
                // After the 0.5 s hold, alpha falls linearly over 2 s. At t = 1.5 it is 1 - (1.5 -
                // 0.5) / 2 = 0.5.
                levelUpEffectMaterial.BlendColor.A = 1.0f - (currentLevelUpEffectTime - LevelUpEffectFadeTime) / LevelUpEffectFadeOutTime;
            }
            else
            {
                levelUpEffectMaterial.BlendColor.A = 1.0f;
            }

            // Centres the graphic on the screen, then offsets it by 0.25 on the Y axis.
            levelUpEffectMaterial.Draw(new Rectangle(Screen.Area.Center - (Point)(levelUpEffectMaterial.Size / 2) - (Point)new Size(0, 0.25f), levelUpEffectMaterial.Size), 0);

            currentLevelUpEffectTime += Time.Delta;
        }
    }

    public void Preload()
    {
        if (!Preloaded && levelUpEffectMaterial != null)
        {
            levelUpEffectMaterial.Draw(new Rectangle(-1, -1, 0.5f, 0.5f), 0);
            Preloaded = true;
        }
    }
}
