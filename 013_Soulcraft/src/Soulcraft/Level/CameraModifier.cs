using System;
using System.Collections.Generic;
using BralaVan;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Level
{
  #region Class CameraModifier

  /// <summary>
  /// This class represents that the camera shakes and zooms for a limited period. 
  /// </summary>
  public class CameraModifier
  {
    #region Static fields

    static ///<summary>The currently active modifiers.</summary>
    Queue<CameraModifier> activeCameraModifiers;

    #endregion

    #region Private fields

    float activeTime;
    float lastShakeDistance;
    float lastZoomDistance;
    float zoomInTime;
    float zoomOutTime;

    Vector lastPlayerPosition;

    #endregion

    #region Properties

    ///<summary>The active CameraModifiers.</summary>
    private static Queue<CameraModifier> ActiveCameraModifiers
    {      
      get
      {
        if (activeCameraModifiers == null)
        {
          activeCameraModifiers = new Queue<CameraModifier>();
        }
        return activeCameraModifiers;
      }
    }
    #endregion

    #region Static functions

    /// <summary>
    /// Apply and unapply the active modifiers.
    /// </summary>
    public static void ProcessModifiers()
    {
      // Each modifier advances once per call; expired ones are then dropped only from the front,
      // so a finished modifier behind a longer-running one stays queued until everything ahead of
      // it has also run out.
      foreach (CameraModifier camMod in ActiveCameraModifiers)
      {
        camMod.Tick();
      }

      // The loop stops at the first modifier whose active time is still below its duration,
      // preserving enqueue order for the rest.
      while ((ActiveCameraModifiers.Count > 0) && ActiveCameraModifiers.Peek() != null && (ActiveCameraModifiers.Peek().activeTime >= ActiveCameraModifiers.Peek().Duration))
      {
        ActiveCameraModifiers.Dequeue();
      }
    }

    /// <summary>
    /// Stop all modifiers.
    /// </summary>
    public static void DeactivateAll()
    {
      // Deactivating each removed modifier undoes its last shake offset and restores wobble for
      // zooming ones before it leaves the queue.
      while (ActiveCameraModifiers.Count > 0)
      {
        ActiveCameraModifiers.Dequeue().Deactivate();
      }
    }

    #endregion

    #region Member variables

    /// <summary>
    /// Gets or sets the strength of camera shaking.
    /// </summary>
    public float ShakeStrength { get; set; }

    /// <summary>
    /// Gets or sets the strength of the zoom.
    /// </summary>
    public float ZoomDistance { get; set; }

    /// <summary>
    /// Gets or sets the duration of the modifier.
    /// </summary>
    public float Duration { get; set; }

    public float ZoomInDuration
    {
      get
      {
        return zoomInTime;
      }
      set
      {
        this.zoomInTime = value;
      }
    }

    public float ZoomOutDuration
    {
      get
      {
        return zoomOutTime;
      }
      set
      {
        this.zoomOutTime = value;
      }
    }

    /// <summary>
    /// Gets or sets the fall off of camera shaking.
    /// </summary>
    public float ShakeFalloff { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Create a new CameraModifier-instance.
    /// </summary>
    public CameraModifier()
    {
      this.lastShakeDistance = 0;
      this.activeTime = 0;
      this.ShakeFalloff = 2;
      this.Duration = 1;
      this.ShakeStrength = 0;
      this.ZoomDistance = 0;
      // The target is captured at creation so the first zoom tick follows only the movement of the
      // target made after this point.
      this.lastPlayerPosition = BaseCamera.Current.Target;
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Apply an translation for the camera.
    /// </summary>
    /// <param name="translation">The translation vector to apply</param>
    private void TranslateCamera(Vector translation)
    {
      BaseCamera currentCamera = BaseCamera.Current;
      currentCamera.Position += translation;
      currentCamera.Target += translation;
    }

    /// <summary>
    /// Zoom in and out of the scene (only by position.)
    /// </summary>
    /// <param name="distance">The distance to zoom to.</param>
    private void TranslateCamera(float distance)
    {
      BaseCamera currentCamera = BaseCamera.Current;
      currentCamera.Position += currentCamera.LookDirection * distance;
      // The position also follows any target motion since the previous tick, so zoom offsets stay
      // relative to a moving player.
      currentCamera.Position += (currentCamera.Target - lastPlayerPosition);
    }

    /// <summary>
    /// Update the currently active CameraModifier.
    /// </summary>
    private void Tick()
    {
      activeTime += Time.Delta;
      if (activeTime <= Duration)
      {
        // This is the fraction of the lifetime used, from 0 to 1; for example 0.25 s into a 1 s
        // modifier gives 0.25.
        float currentTimeSegment = activeTime / Duration;

        if (ZoomDistance != 0)
        { 
          // Zoom.
          // We move our zooming in three phases: zoom-in, maintain distance, zoom-out
          // We will smoothly (spline) move though the phases.
          // To get a mostly linear behavior, we will move a lot if we begin our zoom, then move gradually less.
          // The additional movement will be interpolated.
          float newDistance;
          // When zoom-in and zoom-out durations add up to more than Duration this hold phase never
          // occurs and the curves meet directly.
          if (activeTime >= zoomInTime && activeTime <= Duration - zoomOutTime)
          {
            //Phase 2.
            newDistance = ZoomDistance;
          }
          else
          {
            //Phase 1 and 3
            float halfCircleAngle = MathHelper.Pi / 2;
            if (activeTime < zoomInTime)
            {
              //Phase 1
              newDistance = (float)Math.Sin((activeTime / zoomInTime) * halfCircleAngle) * ZoomDistance;
            }
            else
            {
              //Phase 3
              float phaseTime = activeTime - (Duration - zoomOutTime);
              // At the start of the zoom-out, phaseTime is 0 and cos gives the full ZoomDistance;
              // at the end it reaches 0, returning to the start distance.
              newDistance = (float)Math.Cos((phaseTime / zoomOutTime) * halfCircleAngle) * ZoomDistance;
            }
          }

          // Only the change since the previous tick is applied, and only 70 percent of it; for
          // example going from 0 to 2 moves the camera by 1.4.
          TranslateCamera(MathHelper.Lerp(lastZoomDistance, newDistance, .7f) - lastZoomDistance);
          lastZoomDistance = newDistance;
        }
        
        if (ShakeStrength > 0)
        { 
          // Shake.
          // We will move along the right vector by a sin-function with a amplitude based on the remaining modifier life.
          float newDistance = MathHelper.Sin(activeTime * 360f * 10) * ShakeStrength * MathHelper.Pow((1 - currentTimeSegment), ShakeFalloff);
          // Moving by the difference from the previous offset keeps the total shake displacement
          // equal to newDistance, which Deactivate can undo.
          TranslateCamera(new Vector(newDistance - lastShakeDistance, 0, 0));
          lastShakeDistance = newDistance;
        }

        lastPlayerPosition = BaseCamera.Current.Target;
      }
      else
      { 
        // Suicide.
        this.Deactivate();
      }
    }
    #endregion

    #region Public functions

    /// <summary>
    /// Begin applying this CameraModifier.
    /// </summary>
    public void Activate()
    {
      // Zoom modifiers turn off camera wobble while they run; Deactivate turns it back on.
      ActiveCameraModifiers.Enqueue(this);

      //Deactivate wobbling when zooming.
      if (ZoomDistance != 0)
      {
        SoulcraftCamera cam = BaseCamera.Current as SoulcraftCamera;
        if (cam != null)
        {
          cam.Wobble = false;
        }
      }
    }

    /// <summary>
    /// Abort applying this CameraModifier.
    /// </summary>
    public void Deactivate()
    {
      //Reset
      TranslateCamera(new Vector(-lastShakeDistance, 0, 0));
      lastShakeDistance = 0;
      BaseCamera.Current.Position -= BaseCamera.Current.LookDirection * MathHelper.Lerp(0, lastZoomDistance, .7f);
      lastZoomDistance = 0;

      if (ZoomDistance != 0)
      {
        //Reactivate wobbling.
        SoulcraftCamera cam = BaseCamera.Current as SoulcraftCamera;
        if (cam != null)
        {
          cam.Wobble = true;
        }
      }

      // Setting the active time to Duration marks this modifier as expired so ProcessModifiers
      // removes it from the queue.
      activeTime = Duration;
    }
    #endregion
  }
  #endregion
}
