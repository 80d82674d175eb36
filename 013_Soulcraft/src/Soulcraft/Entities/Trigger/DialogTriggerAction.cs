/*
 * Configures a scripted dialog sequence and, when the trigger fires, starts it: an optional path
 * camera is built from the camera settings, the dialog settings are copied into a DialogParameters
 * object, and the level runs it. An optional DialogEndAction is a child action that shares this
 * action's ParentLevel, is drawn linked to it, and is saved and loaded with it. Settings
 * round-trip through version-gated XML attributes and through a binary stream whose field order
 * both stream methods must share. A CenterEnemy reference is resolved through callbacks on the XML
 * info or the stream helper rather than during the load call itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Runtime;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Level.Dialogs;
using Soulcraft.Multiplayer;

namespace Soulcraft.Entities.Trigger;

[TypeConverter(typeof(ExpandableObjectConverter))]
[Preserve(AllMembers = true)]
public class DialogTriggerAction: TriggerAction
{
    #region Members

    [Browsable(true), Category("General"), Description("If this dialog is used or not")]
    public bool Enabled { get; set; }
    [Browsable(true), Category("Camera"), Description("ContentName of played camera path")]
    public string CameraPathName { get; set; }
    [Browsable(true), Category("Camera"), Description("Multiplier for camera movement speed")]
    public float SpeedScaler { get; set; }
    [Browsable(true), Category("Camera"), Description("Offset for camera position")]
    public Vector Offset { get; set; }
    [Browsable(true), Category("Camera"), Description("Additional rotation for camera around Z")]
    public float ZRotation { get; set; }
    [Browsable(true), Category("Camera"), Description("If Camera Path should be looped or not")]
    public bool Loop { get; set; }
    [Browsable(true), Category("Camera"), Description("How long the fade in should take (<= 0 for no fade in)")]
    public float FadeInTime { get; set; }
    [Browsable(true), Category("Camera"), Description("Fade from black if enabled (or white if disabled")]
    public bool FadeFromBlack { get; set; }
    [Browsable(true), Category("Camera"), Description("Delay in seconds until first DialogStep is displayed.")]
    public float FirstDialogDelay { get; set; }
    [Browsable(true), Category("Camera"), Description("Skip given time from CameraPath."), DisplayName("PathBeginTime")]
    public float StartTime { get; set; }
    [Browsable(true), Category("Camera"), Description("Only play up to this time on CameraPath. If Start and End are <= 0, those settings are ignored"), DisplayName("PathEndTime")]
    public float EndTime { get; set; }
    [Browsable(true), Category("General"), Description("If Level should be paused while in Dialog")]
    public bool EnablePause { get; set; }
    [Browsable(true), Category("General"), Description("If Level should be freezed while in Dialog")]
    public bool EnableFreeze { get; set; }
    [Browsable(true), Category("General"), Description("If dialog should auto exit after given time. <= 0 means: Push To Continue")]
    public float AutoContinueTime { get; set; }
    public bool RenderAllEffects { get; set; }
    public float FogEndDistanceOverride { get; set; }
    [Browsable(true), Category("General"), Description("If camera should be offset to given Enemy (Will be ignored if CenterEnemy is true)")]
    public BaseEnemy CenterEnemy { get; set; }
    [Browsable(false), Category("General"), Description("If camera should be offset to player (overrides CenterEnemy)")]
    public bool CenterPlayer { get; set; }
    private TriggerAction dialogEndAction;
    /// <summary>
    /// Besides storing the action, the setter gives it this action's ParentLevel and, outside
    /// loading, places it one unit along X and Y from this action's position; for example, an
    /// action at (4,2,0) puts a newly assigned end action at (5,3,0).
    /// </summary>
    [Browsable(true), Category("General"), Description("Action which will be executed when trigger is activated")]
    public TriggerAction DialogEndAction
    {
        get => dialogEndAction;
        set
        {
            dialogEndAction = value;

            if (dialogEndAction != null)
            {
                dialogEndAction.ParentLevel = ParentLevel;
                if (!currentlyLoading)
                {
                    dialogEndAction.Position = Position + Vector.UnitX + Vector.UnitY;
                }
            }
        }
    }
    [Browsable(true), Category("General"), Description("DialogSteps which are displayed")]
    public IList<DialogStep> DialogSteps { get; set; }
    
    /// <summary>
    /// Set only around loading the end action in LoadFromXml, so the DialogEndAction setter keeps
    /// the position read from the file instead of overwriting it with the default placement.
    /// </summary>
    private bool currentlyLoading;

    /// <summary>
    /// Replaced with a new PathCamera on each Execute call with a non-empty CameraPathName; it is
    /// left untouched otherwise.
    /// </summary>
    private PathCamera camera;

    #endregion

    #region Properties

    /// <summary>
    /// Keys for XML attributes and child nodes; SaveToXml and LoadFromXml must use the same
    /// strings, or values in existing files are no longer found.
    /// </summary>
    private const string DialogStepsProperty = "DialogSteps";
    private const string EnabledProperty = "Enabled";
    private const string CameraPathNameProperty = "CameraPathName";
    private const string SpeedScalerProperty = "SpeedScaler";
    private const string OffsetProperty = "Offset";
    private const string LoopProperty = "Loop";
    private const string FadeInTimeProperty = "FadeInTime";
    private const string FadeFromBlackProperty = "FadeFromBlack";
    private const string EnablePauseProperty = "EnablePause";
    private const string EnableFreezeProperty = "EnableFreeze";
    private const string AutoContinueTimeProperty = "AutoContinueTime";
    private const string StartTimeProperty = "StartTime";
    private const string EndTimeProperty = "EndTime";
    private const string FirstDialogDelayProperty = "FirstDialogDelay";
    private const string RenderAllEffectsProperty = "RenderAllEffects";
    private const string CenterEnemyReferenceProperty = "CenterEnemyReference";
    private const string CenterPlayerProperty = "CenterPlayer";
    private const string ZRotationProperty = "ZRotation";
    /// <summary>
    /// The stored key differs from the property name, so renaming the property does not change the
    /// file format, but changing this string does.
    /// </summary>
    private const string FogEndDistanceOverrideProperty = "DialogFogDistanceOverride";

    #endregion

    #region Init

    /// <summary>
    /// The default constructor gives an empty step list, so GetPreloadData and saving have a list
    /// to iterate.
    /// </summary>
    public DialogTriggerAction() : this(Vector.Zero, new List<DialogStep>()) { }

    public DialogTriggerAction(Vector position, List<DialogStep> dialogSteps) : base(position)
    {
        DialogSteps = dialogSteps;
        
        Enabled = false;
        CameraPathName = "";
        SpeedScaler = 1f;
        Offset = Vector.Zero;
        ZRotation = 0;
        Loop = true;
        FadeInTime = 2;
        FadeFromBlack = true;
        FirstDialogDelay = 4;
        StartTime = 0;
        EndTime = 0;
        EnablePause = false;
        EnableFreeze = true;
        AutoContinueTime = 0f;
        RenderAllEffects = false;
        DialogEndAction = null;
        CenterEnemy = null;
        CenterPlayer = false;
        // The -1 here is the sentinel that Execute treats as "leave the level fog as it is".
        FogEndDistanceOverride = -1;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Only does its work when base.Execute reports true, but returns true either way, so callers
    /// cannot tell from the result whether a dialog was started.
    /// </summary>
    public override bool Execute(SoulcraftLevel level, bool direct)
    {
        if (base.Execute(level, direct))
        {

            // An empty CameraPathName means no camera is created and the dialog runs with whatever
            // camera is already active.
            if (!CameraPathName.Equals(""))
            {
                camera = new PathCamera(CameraPathName);
                camera.SpeedScaler = SpeedScaler;
                // The configured Offset is added to the centering position; for example, an Offset
                // of (0,0,5) with CenterEnemy at (10,20,0) gives a camera offset of (10,20,5).
                camera.Offset = Offset + GetAdditionalOffset();
                camera.ZRotation = ZRotation;
                camera.Loop = Loop;
                camera.PathStartTime = StartTime;
                camera.PathEndTime = EndTime;
                
                // Activate comes before Restart, so the path is restarted on the camera that has
                // just been made active.
                camera.Activate();
                camera.Restart();
            }

            // Hands the dialog settings and the end action to the level, which runs the dialog
            // from here on.
            DialogParameters dialogParams = new DialogParameters();
            dialogParams.DialogSteps = DialogSteps;
            dialogParams.FadeInTime = FadeInTime;
            dialogParams.FadeFromBlack = FadeFromBlack;
            dialogParams.FirstDialogDelay = FirstDialogDelay;
            dialogParams.EnablePause = EnablePause;
            dialogParams.EnableFreeze = EnableFreeze;
            dialogParams.AutoContinueTime = AutoContinueTime;
            dialogParams.RenderAllEffects = RenderAllEffects;
            dialogParams.DialogEndAction = DialogEndAction;

            level.SetShadowRendering(false);

            // Check if we should override fog
            dialogParams.CachedFogEndDistance = level.FogEnd;
            // Any value other than exactly -1, including 0, overrides the fog end; the previous
            // fog end has already been stored in CachedFogEndDistance, so the parameters carry
            // both values.
            if (FogEndDistanceOverride != -1)
            {
                dialogParams.FogEndDistanceOverride = FogEndDistanceOverride;
                level.FogEnd = FogEndDistanceOverride;
            }
            
            level.RunDialog(dialogParams);
        }

        return true;
    }

    /// <summary>
    /// Returns the world position the camera should center on: CenterEnemy is checked first and
    /// wins when set, CenterPlayer is used only when no enemy is set and a level with a player
    /// exists, and otherwise the result is zero, so only Offset applies.
    /// </summary>
    private Vector GetAdditionalOffset()
    {
        Vector offset = Vector.Zero;
        if (CenterEnemy != null)
        {
            offset = CenterEnemy.Position;
        }
        else if (CenterPlayer && ParentLevel != null && ParentLevel.Player != null)
        {
            offset = ParentLevel.Player.Position;
        }

        return offset;
    }

    /// <summary>
    /// Visits this action first; if the base visit returns false, the end action is skipped and
    /// false is passed on. A missing end action counts as success.
    /// </summary>
    public override bool ForEachPickable(PickableDelegate pickableDelegate)
    {
        if (!base.ForEachPickable(pickableDelegate))
        {
            return false;
        }
        return DialogEndAction == null || DialogEndAction.ForEachPickable(pickableDelegate);
    }

    public override void Render()
    {
        base.Render();
        
        if (DialogEndAction != null)
        {
            // Draws a white line from this action to its end action so the link is visible, then
            // draws the end action itself.
            Line.Draw(Position, DialogEndAction.Position, Color.White);
            DialogEndAction.Render();
        }
    }

    /// <summary>
    /// For the "CenterEnemy" property, builds the list of choices from the level: each entity that
    /// is a BaseEnemy, plus every enemy inside an EnemyWave held by a WaveContainer. Other property
    /// names go to the base class, and without a ParentLevel the list is empty.
    /// </summary>
    public override List<object> GetReferenceList(string propertyName)
    {
        // Check if we should load reference list for BaseEnemy
        if (propertyName.Equals("CenterEnemy"))
        {
            List<object> refList = new List<object>();
            if (ParentLevel != null)
            {
                ParentLevel.ForEachEntity((entity) =>
                {
                    // Check if entity is BaseEnemy 
                    if (entity is BaseEnemy)
                    {
                        refList.Add(entity);
                    }
                    else if (entity is WaveContainer)
                    {
                        // Check for WaveTrigger, too
                        WaveContainer waveContainer = entity as WaveContainer;
                        // Waves that are not EnemyWave instances are skipped, because only
                        // EnemyWave exposes an enemy list.
                        foreach (IWave wave in waveContainer.WaveList)
                        {
                            EnemyWave enemyWave = wave as EnemyWave;
                            if (enemyWave != null)
                            {
                                foreach (var enemy in enemyWave.EnemyList)
                                {
                                    refList.Add(enemy);
                                }
                            }
                        }
                    }

                    return true;
                });
            }

            return refList;
        }

        return base.GetReferenceList(propertyName);
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
        base.LoadFromXml(node, info);

        // Dialog steps are read regardless of the file version; every other property below is read
        // only when its info.CheckVersion call passes, so a file that fails a check keeps the
        // constructor default for those properties.
        DialogSteps = info.ListFromXml<DialogStep>(node, DialogStepsProperty);
        
        // Check for older version
        if (info.CheckVersion(26))
        {
            // The end action is stored as a child node under the shared trigger action keyword,
            // which is where SaveToXml places it through DialogEndAction.SaveToXml.
            XmlNode dialogEndActionNode = node.GetChild(TriggerActionKeyword, false);
            if (dialogEndActionNode != null)
            {
                // The flag keeps the setter from moving the loaded end action away from its stored
                // position.
                currentlyLoading = true;
                DialogEndAction = info.LoadFromXml<TriggerAction>(dialogEndActionNode);
                currentlyLoading = false;
            }
        }

        // Try get only camera props
        if (info.CheckVersion(111))
        {
            // Numbers are parsed with the invariant culture to match SaveToXml, so a value such as
            // 1.5 reads the same under any device locale.
            Enabled = bool.Parse(node.GetAttribute(EnabledProperty, false));
            CameraPathName = node.GetAttribute(CameraPathNameProperty, false);
            SpeedScaler = float.Parse(node.GetAttribute(SpeedScalerProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            Offset = Vector.FromString(node.GetAttribute(OffsetProperty, false));
            Loop = bool.Parse(node.GetAttribute(LoopProperty, false));
            FadeInTime = float.Parse(node.GetAttribute(FadeInTimeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            FadeFromBlack = bool.Parse(node.GetAttribute(FadeFromBlackProperty, false));
            EnablePause = bool.Parse(node.GetAttribute(EnablePauseProperty, false));
            AutoContinueTime = float.Parse(node.GetAttribute(AutoContinueTimeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        if (info.CheckVersion(115))
        {
            StartTime = float.Parse(node.GetAttribute(StartTimeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            EndTime = float.Parse(node.GetAttribute(EndTimeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        if (info.CheckVersion(116))
        {
            FirstDialogDelay = float.Parse(node.GetAttribute(FirstDialogDelayProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        if (info.CheckVersion(117))
        {
            EnableFreeze = bool.Parse(node.GetAttribute(EnableFreezeProperty, false));
        }

        if (info.CheckVersion(122))
        {
            RenderAllEffects = bool.Parse(node.GetAttribute(RenderAllEffectsProperty, false));
        }

        // CenterPlayer is read directly, but the enemy is resolved in a callback registered on
        // info, because the reference points at another entity and is looked up through
        // finishedInfo rather than during this call.
        if (info.CheckVersion(123))
        {
            CenterPlayer = bool.Parse(node.GetAttribute(CenterPlayerProperty, false));
            info.AddFinishedCallback((finishedInfo) =>
            {
                XmlNode centerEnemyNode = node.GetChild(CenterEnemyReferenceProperty, false);
                if (centerEnemyNode != null)
                {
                    CenterEnemy = finishedInfo.ReferenceFromXml<BaseEnemy>(centerEnemyNode);
                }
            });
        }

        if (info.CheckVersion(148))
        {
            ZRotation = float.Parse(node.GetAttribute(ZRotationProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
        
        if (info.CheckVersion(156))
        {
            FogEndDistanceOverride = float.Parse(node.GetAttribute(FogEndDistanceOverrideProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
    }

    /// <summary>
    /// All attributes are written whatever their version, so a file saved here passes every version
    /// gate in LoadFromXml that the XML info accepts.
    /// </summary>
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = base.SaveToXml(parentNode, info);

        info.ListToXml(node, DialogStepsProperty, DialogSteps);

        node.AddAttribute(EnabledProperty, Enabled.ToString());
        node.AddAttribute(CameraPathNameProperty, CameraPathName);
        node.AddAttribute(SpeedScalerProperty, SpeedScaler.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(OffsetProperty, Offset.ToString());
        node.AddAttribute(LoopProperty, Loop.ToString());
        node.AddAttribute(FadeInTimeProperty, FadeInTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(FadeFromBlackProperty, FadeFromBlack.ToString());
        node.AddAttribute(EnablePauseProperty, EnablePause.ToString());
        node.AddAttribute(EnableFreezeProperty, EnableFreeze.ToString());
        node.AddAttribute(AutoContinueTimeProperty, AutoContinueTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(StartTimeProperty, StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(EndTimeProperty, EndTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(FirstDialogDelayProperty, FirstDialogDelay.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(ZRotationProperty, ZRotation.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(RenderAllEffectsProperty, RenderAllEffects.ToString());
        node.AddAttribute(CenterPlayerProperty, CenterPlayer.ToString());
        node.AddAttribute(FogEndDistanceOverrideProperty, FogEndDistanceOverride.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

        // The enemy reference is written through a finished callback, mirroring the deferred
        // lookup in LoadFromXml.
        if (CenterEnemy != null)
        {
            info.AddFinishedCallback((finishedInfo) =>
            {
                finishedInfo.ReferenceToXml(node, CenterEnemyReferenceProperty, CenterEnemy);
            });
        }

        if (DialogEndAction != null)
        {
            // Saving the end action under this node makes it the child that LoadFromXml looks up
            // by the trigger action keyword.
            DialogEndAction.SaveToXml(node, info);
        }
        
        return node;
    }

    /// <summary>
    /// Gathers the resources that the dialog steps need, so they can be loaded ahead of time.
    /// </summary>
    public override void GetPreloadData(PreloadData data)
    {
        base.GetPreloadData(data);
        
        // Preload background color
        data.AddMaterial("White4x4");
        
        foreach (DialogStep step in DialogSteps)
        {
            step.GetPreloadData(data);
        }
    }

    /// <summary>
    /// Only Full mode writes this action's own data; in other modes only the base data is sent. The
    /// field order here must match ReadFromStream exactly, because the binary stream carries no
    /// keys.
    /// </summary>
    public override void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode)
    {
        base.WriteToStream(writer, mode);
        
        if (mode == ReadWriteMode.Full)
        {
            writer.Write(Enabled);
            writer.Write(CameraPathName);
            writer.Write(SpeedScaler);
            Offset.Save(writer);
            writer.Write(Loop);
            writer.Write(FadeInTime);
            writer.Write(FadeFromBlack);
            writer.Write(EnablePause);
            writer.Write(EnableFreeze);
            writer.Write(AutoContinueTime);
            writer.Write(StartTime);
            writer.Write(EndTime);
            writer.Write(FirstDialogDelay);
            writer.Write(RenderAllEffects);
            writer.Write(CenterPlayer);

            // The optional end action is sent as a list of zero or one item, so the reader can
            // tell "none" from "present" without a separate flag.
            IList<TriggerAction> actionList = new List<TriggerAction>();
            if (DialogEndAction != null)
            {
                actionList.Add(DialogEndAction);
            }

            ObjectHelper.ListToStream(writer, mode, actionList);

            // The center enemy is written as a reference rather than a full object, again as a
            // list of zero or one item.
            IList<BaseEnemy> enemies = new List<BaseEnemy>();
            if (CenterEnemy != null)
            {
                enemies.Add(CenterEnemy);
            }

            ObjectHelper.ReferenceListToStream(writer, mode, enemies);
            
            ObjectHelper.ListToStream(writer, mode, DialogSteps);
        }
    }

    /// <summary>
    /// Reads fields in the same order WriteToStream wrote them; reading one field out of order
    /// shifts all the data after it.
    /// </summary>
    public override void ReadFromStream(System.IO.BinaryReader reader, Soulcraft.Multiplayer.ReadWriteMode mode)
    {
        base.ReadFromStream(reader, mode);
        
        if (mode == ReadWriteMode.Full)
        {
            Enabled = reader.ReadBoolean();
            CameraPathName = reader.ReadString();
            SpeedScaler = reader.ReadSingle();
            Offset = Vector.LoadProperty(reader);
            Loop = reader.ReadBoolean();
            FadeInTime = reader.ReadSingle();
            FadeFromBlack = reader.ReadBoolean();
            EnablePause = reader.ReadBoolean();
            EnableFreeze = reader.ReadBoolean();
            AutoContinueTime = reader.ReadSingle();
            StartTime = reader.ReadSingle();
            EndTime = reader.ReadSingle();
            FirstDialogDelay = reader.ReadSingle();
            RenderAllEffects = reader.ReadBoolean();
            CenterPlayer = reader.ReadBoolean();

            // An empty list leaves the current DialogEndAction unchanged, so it is not cleared to
            // null.
            IList<TriggerAction> actionList = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);
            if (actionList.Count > 0)
            {
                DialogEndAction = actionList[0];
            }

            // The enemy is assigned in a delegate that ObjectHelper calls once the reference can
            // be resolved, which need not be before this method returns.
            ObjectHelper.ReferenceListFromStream<BaseEnemy>(reader, mode, delegate(IList<BaseEnemy> enemyList)
            {
                if (enemyList.Count > 0)
                {
                    CenterEnemy = enemyList[0];
                }
            });
            
            DialogSteps = ObjectHelper.ListFromStream<DialogStep>(reader, mode);
        }
    }
    #endregion
}
