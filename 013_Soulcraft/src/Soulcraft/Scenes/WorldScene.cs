/*
 * Shows a pannable, zooming 3D world map with a clickable button for each location and an info
 * panel for the selected one. The constructor loads the layout, builds one button per location
 * from the level metadata and creates the textured map quad. Open resets the camera and zoom,
 * creates a challenge if the player has none, marks locked and challenged buttons and selects the
 * player's current location. Each Update turns press-and-drag on the full-screen root button into
 * panning with a flick, eases the map toward movingEndPoint, animates worldZoom and shows or hides
 * the info panel when zoom crosses a threshold. worldPosition and worldZoom reach the camera and
 * the button layout only through UpdateWorldMapPosition.
 */
using System; // for NotImplementedException
using System.Collections.Generic; // for List<T>
using System.Text; // for StringBuilder
using Soulcraft.Engine; // for Preloader
using Soulcraft.Entities.Units.Player; // for BasePlayer
using Soulcraft.I18n; // for Language
using Soulcraft.Level; // for ArrayWrapper
using Soulcraft.UI.Buttons; // for Button, LeftButton, RightButton, WorldLocationButton and GameType
using Soulcraft.UI.Labels; // for Label
using Soulcraft.UI.Widgets; // for MessageBox
using Soulcraft.Helpers; // for ValueHelper
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers; // for RandomHelper and Log
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Cameras;
using GameType = Soulcraft.UI.Buttons.GameType;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;
using Delta.Rendering.Enums; // for RenderLayer
using Delta.Scenes.BaseUI; // for BaseUIElement and UIElementDesign
using Delta.Scenes.UserInterfaces.Designs; // for TextControlDesign
using Delta.ContentSystem.Graphics; // for GeometryData and MaterialData
using Delta.ContentSystem.Graphics.Vertices; // for VertexElement and VertexFormat
using Delta.Graphics; // for Geometry
using Delta.InputSystem; // for Command
using Delta.Scenes.Enums; // for ControlState

namespace Soulcraft.Scenes
{
    public class WorldScene : SoulcraftScene
    {
        /// <summary>
        /// Combined with the halving in Update, each frame closes 2.5 * Time.Delta of the remaining
        /// gap to movingEndPoint; at a frame time of 0.02 s that is 5 percent.
        /// </summary>
        private const float Velocity = 5.0f;

        /// <summary>
        /// One shared scale for map coordinates. The map size, each location's Offset and the raw
        /// touch or mouse position are all multiplied by it, so they are compared in the same
        /// units.
        /// </summary>
        private const float MapPreScaleFactor = 8.0f;
        /// <summary>
        /// Invisible button over the whole background area. Update reads its Pressed state to
        /// detect dragging on empty map space.
        /// </summary>
        private Button rootControl;
        private Label locationLabel;
        private Button enterLocationButton;

        private Level.MetaLocation[] locations;
        private WorldLocationButton[] locationButtons;
        /// <summary>
        /// Index into both locations and locationButtons, which are built in step, so location id i
        /// belongs to button i.
        /// </summary>
        private int currentLocationIndex;

        /// <summary>
        /// Current map pan position. It is stored negated relative to location offsets; see
        /// UpdateWorldMapPosition for how it becomes a camera target.
        /// </summary>
        private Point worldPosition;
        private Size worldMapSize;
        /// <summary>
        /// Kept between MinZoom and MaxZoom by Update. The camera distance is 5 - worldZoom, so a
        /// zoom of 3 is closest at distance 2 and a zoom of 1 is farthest at distance 4.
        /// </summary>
        private float worldZoom;

        private const float MaxZoom = 3.0f;
        private const float MinZoom = 1.0f;

        private bool onDragging;
        /// <summary>
        /// Difference between the pointer and worldPosition taken on the first pressed frame, so
        /// the map does not jump to the pointer when a drag starts.
        /// </summary>
        private Point dragOffset;

        /// <summary>
        /// Target position the map eases toward whenever no drag is in progress. It is set by
        /// location selection, by drag release (flick) and by dragging itself.
        /// </summary>
        private Point movingEndPoint;
        /// <summary>
        /// Sample point for flick velocity, refreshed every half second while dragging. Point.Zero
        /// marks that no flick is pending; clamped positions lie at or below -3.5 on both axes, so
        /// a real sample is never zero.
        /// </summary>
        private Point lastDragPosition;
        private long dragStartTime;

        private Label boxLabel;
        private Label locationInfoLabel;
        private Button premiumInfoButton;
        private Label previewBoxLabel;
        private Label previewIconLabel;

        private Delta.Rendering.Basics.Materials.Material material;
        private Delta.Graphics.Geometry geometry;

        private LookAtCamera mapCamera;

        /// <summary>
        /// Four-short position and two-short texture layout; ReInitializeGeometry picks between
        /// this pair depending on whether the map material is compressed.
        /// </summary>
        private readonly VertexFormat Position3DTextured = new VertexFormat(
            new VertexElement(VertexElementType.Position, false),
            new VertexElement(VertexElementType.TexturePrimary, false));

        private readonly VertexFormat Position3DTexturedCompressed = new VertexFormat(
            new VertexElement(VertexElementType.Position, true),
            new VertexElement(VertexElementType.TexturePrimary, true));

        /// <summary>
        /// True while the user is dragging the map; it makes Update zoom out. Location and arrow
        /// clicks reset it so the map zooms back in.
        /// </summary>
        private bool userDragged;
        /// <summary>
        /// Mirrors whether the info panel is shown. HandleSelectedLocation compares against it and
        /// rebuilds the panel only on a change.
        /// </summary>
        private bool infoIsEnabled;

        public WorldScene()
            : base(Scenes.WorldScene)
        {
            // A button with no backgrounds covers the background area, so it is invisible but
            // still receives presses. It is added before the layout is loaded.
            this.rootControl = new Button
            {
                Design = new UIElementDesign
                {
                    Background = null,
                    DisabledBackground = null,
                    Hover = null
                },
                LocalArea = this.backgroundDrawArea,
                ClickSoundName = ""
            };
            // Marks clicks on empty map space as handled, so they are not passed on further.
            this.rootControl.Clicked += delegate(BaseUIElement sender, Delta.InputSystem.Command e)
            {
                e.IsHandled = true;
            };
            this.Add(this.rootControl);

            // The controls fetched by name below come from this layout and must exist after
            // loading; GetChild results are dereferenced without checks.
            this.Load("MapScene");

            this.enterLocationButton = this.GetChild("Button") as Button;
            this.enterLocationButton.Clicked += this.EnterButton_Clicked;

            Button LeftButton = this.GetChild("LeftButton") as LeftButton;
            LeftButton.Clicked += this.LeftButton_Clicked;

            Button RightButton = this.GetChild("RightButton") as RightButton;
            RightButton.Clicked += this.RightButton_Clicked;

            this.locationLabel = this.GetChild("LoactionNameLabel") as Label;

            this.boxLabel = this.GetChild("locationInfoLabel") as Label;
            this.locationInfoLabel = this.GetChild("infoLabel") as Label;

            // The info text is forced to black only when the label's design carries text settings.
            var textControlDesign = this.locationInfoLabel.Design as TextControlDesign;
            if (textControlDesign != null)
            {
                textControlDesign.TextColor = Delta.Utilities.Datatypes.Color.Black;
            }

            this.previewBoxLabel = this.GetChild("locationPreviewLabel") as Label;
            this.previewIconLabel = this.GetChild("previewLabel") as Label;

            this.premiumInfoButton = new Button
                {
                    I18nIdentifier = "menu_tell_me_more",
                    Layer = this.locationInfoLabel.Layer
                };
            // Centers the premium button horizontally under the info box and places its bottom
            // 25/1024 above the box's bottom edge.
            this.premiumInfoButton.Position = new Point(
                this.boxLabel.LocalArea.Center.X - this.premiumInfoButton.Size.WidthHalf,
                this.boxLabel.LocalArea.Bottom - this.premiumInfoButton.Size.Height - 25.0f / 1024.0f);

            this.premiumInfoButton.Clicked += this.PremiumInfoClicked;
            this.Add(this.premiumInfoButton);

            // Both arrays are sized by the metadata count, and entry i of each belongs to location
            // id i.
            this.locations = new Level.MetaLocation[Level.MetaLevelData.Count];
            this.locationButtons = new WorldLocationButton[Level.MetaLevelData.Count];
            for (int i = 0; i < this.locations.Length; i++)
            {
                this.locations[i] = Level.MetaLevelData.Get(i);
                this.locationButtons[i] = new WorldLocationButton
                {
                    LocationId = i,
                    Offset = this.locations[i].WorldPosition * MapPreScaleFactor,
                    RequiredLevel = this.locations[i].RequiredCharacterLevel
                };
                var design = this.locationButtons[i].Design as TextControlDesign;

                // The normal icon is later swapped for its "Active" variant by
                // UpdateCurrentLocation; the disabled look reuses the icon tinted grey.
                design.Background = new Material2DColored(this.locations[i].WorldIconName) {
                    DrawLayer = RenderLayer.UI
                };

                design.DisabledBackground = new Material2DColored(this.locations[i].WorldIconName) {
                    BlendColor = Delta.Utilities.Datatypes.Color.Grey,
                    DrawLayer = RenderLayer.UI
                };

                design.Hover = null;
                design.Pressed = null;

                this.locationButtons[i].Clicked += this.LocationClicked;

                this.Add(this.locationButtons[i]);
            }

            // Reorders after all location buttons have been added, so the new buttons draw in
            // layer order together with the loaded controls.
            this.ReorderChildrenByLayer();

            // Without a 2D background, the 3D map quad drawn in Draw before the UI shows behind
            // the controls.
            this.background = null;

            this.onDragging = false;
            this.dragOffset = Point.Zero;

            this.worldPosition = Point.Zero;
            // (2, 1402/1024) * 8 gives a map of 16 by about 10.95 units. ClampEndPosition uses
            // these numbers to keep a 3.5 margin from each edge.
            this.worldMapSize = new Size(2.0f, 1402.0f / 1024.0f) * MapPreScaleFactor;
            // Starts at 1.0, which is MinZoom, so the map zooms in after the scene opens.
            this.worldZoom = MaxZoom - 2.0f;
            // mapCamera is still null here, so this call only sizes and places the location
            // buttons; Open later repositions the map to the selected location.
            this.UpdateWorldMapPosition(new Point(-1.5f + 1.0f, 0.18f));
            this.movingEndPoint = this.worldPosition;

            this.ReInitializeGeometry();
        }

        /// <summary>
        /// Builds a flat quad carrying the world map texture and replaces any earlier geometry with
        /// it. The material is created once; only the compressed vertex path fills vertices.
        /// </summary>
        private void ReInitializeGeometry()
        {
            bool createUCC = false;

            if (this.material == null)
            {
                MaterialData wpMaterialData = new MaterialData();
                wpMaterialData.ShaderName = "TexturedShader3D";
                wpMaterialData.DiffuseMapName = "WorldMap";
                this.material = new Delta.Rendering.Basics.Materials.Material(wpMaterialData);
                this.material.DrawLayer = RenderLayer.NormalWithDepth;

                // The vertex layout must match how the material's texture data is stored, so
                // compression is read from the freshly created material.
                createUCC = this.material.IsCompressed;
            }

            VertexFormat format = createUCC ? this.Position3DTexturedCompressed : this.Position3DTextured;

            ArrayWrapper vertices = new ArrayWrapper(4 * format.LengthInBytes);
            var newGeometryData = new Delta.ContentSystem.Graphics.GeometryData("<WorldMap>", 4, format, 6, false, false);

            int indexPos = 0;

            // Two triangles, 0-1-3 and 0-3-2, split the quad along the diagonal from vertex 0 to
            // vertex 3.
            newGeometryData.Indices[indexPos++] = 0;//0
            newGeometryData.Indices[indexPos++] = 1;//1
            newGeometryData.Indices[indexPos++] = 3;//3

            newGeometryData.Indices[indexPos++] = 0;//0
            newGeometryData.Indices[indexPos++] = 3;//3
            newGeometryData.Indices[indexPos++] = 2;//2

            // Vertices in order: 0 at (0, 0, -H) with UV Left/Bottom, 1 at (W, 0, -H) with UV
            // Right/Bottom, 2 at the origin with UV Left/Top, and 3 at (W, 0, 0) with UV
            // Right/Top. The quad lies in the y = 0 plane that the camera looks at.
            if (createUCC)
            {
                int vertexPos = 0;

                short[] sVertices = vertices.ShortData;
                // Position1P3DUCC
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;
                // Positions are packed as short.MaxValue / 200 per unit. For a height of about
                // 10.95 this gives -(163.8 * 10.95), which is about -1794, and a width of 16 gives
                // about 2621. The fourth short of each position is written as zero.
                sVertices[vertexPos++] = (short)(-(short.MaxValue / 200.0f) * this.worldMapSize.Height);
                sVertices[vertexPos++] = 0;

                // Texture0P2DUCC
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Left);
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Bottom);

                // Position1P3DUCC
                sVertices[vertexPos++] = (short)((short.MaxValue / 200.0f) * this.worldMapSize.Width);
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = (short)(-(short.MaxValue / 200.0f) * this.worldMapSize.Height);
                sVertices[vertexPos++] = 0;

                // Texture0P2DUCC
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Right);
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Bottom);

                // Position1P3DUCC
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;

                // Texture0P2DUCC
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Left);
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Top);

                // Position1P3DUCC
                sVertices[vertexPos++] = (short)((short.MaxValue / 200.0f) * this.worldMapSize.Width);
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;
                sVertices[vertexPos++] = 0;

                // Texture0P2DUCC
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Right);
                sVertices[vertexPos++] = (short)(short.MaxValue / 8.0f * this.material.UV.Top);
            }
            else
            {
                throw new NotImplementedException("Uncompressed vertex format not implemented!");
            }

            // The used counts must be reset and then set to exactly 4 vertices and 6 indices
            // before the raw bytes are written.
            newGeometryData.ResetUsedVerticesAndIndices();
            newGeometryData.AddNumberOfUsedVertices(4);
            newGeometryData.AddNumberOfUsedIndices(6);

            newGeometryData.writer.Write(vertices.ByteData);

            newGeometryData.SwitchToStaticData("<WorldMap>");

            // Releases the previous geometry before a new one replaces it, so repeated calls do
            // not leave the old one behind.
            if (this.geometry != null)
            {
                this.geometry.Dispose();
                this.geometry = null;
            }

            this.geometry = Geometry.Create(newGeometryData);
        }

        /// <summary>
        /// Loads both the normal and the "Active" icon of each location ahead of time, because
        /// selection swaps between the two. Null metadata entries are skipped.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            for (int i = 0; i < this.locations.Length; i++)
            {
                if (this.locations[i] == null)
                {
                    continue;
                }

                Preloader.PreloadMaterial(this.locations[i].WorldIconName);
                Preloader.PreloadMaterial(this.locations[i].WorldIconName + "Active");
            }
        }

        /// <summary>
        /// Resets view and drag state on every opening, then selects the player's current location
        /// and places the map on it at once, without easing.
        /// </summary>
        public override void Open()
        {
            base.Open();

            this.worldZoom = MaxZoom - 2.0f;
            // Camera sits 2 units below the origin on Y and looks at it. UpdateWorldMapPosition
            // later moves position and target together and sets its distance.
            this.mapCamera = new LookAtCamera(new Vector(0.0f, -2.0f, 0.0f), new Vector(0.0f, 0.0f, 0.0f));
            this.mapCamera.IsLocked = true;

            // Starts as true so the first Update, at zoom 1, really runs the hide branch of
            // HandleSelectedLocation instead of returning early.
            this.infoIsEnabled = true;
            this.onDragging = false;
            this.dragOffset = Point.Zero;

            // Index 1 is kept when there is no player to read from.
            this.currentLocationIndex = 1;

            if (this.MasterScene != null && this.MasterScene.Player != null)
            {
                // A new challenge is created when either half, location or level, is missing,
                // marked by -1.
                if (this.MasterScene.Player.ChallengeLocation == -1 || this.MasterScene.Player.ChallengeLevel == -1)
                {
                    this.GenerateNextChallenge();
                }

                this.currentLocationIndex = this.MasterScene.Player.CurrentLocation;

                for (var i = 0; i < this.locations.Length; i++)
                {
                    this.locationButtons[i].IsPremium = this.locations[i].IsPremium;
                    // A button is locked when a non-premium account meets a premium location, or
                    // when the player level is below the location's required level.
                    this.locationButtons[i].IsLocked = (!this.MasterScene.AccountData.Premium && this.locations[i].IsPremium) ||
                        this.MasterScene.Player.Level < this.locations[i].RequiredCharacterLevel;

                    if (i == this.MasterScene.Player.ChallengeLocation)
                    {
                        this.locationButtons[i].Challenged = true;
                        // ChallengeLevel is 1-based while GameType counts from 0, so level 1 maps
                        // to enum value 0.
                        this.locationButtons[i].ChallengeType = (GameType)this.MasterScene.Player.ChallengeLevel - 1;
                    }
                    else
                    {
                        this.locationButtons[i].Challenged = false;
                    }
                }
            }
            else
            {
                Log.Warning("MasterScene or MasterScene.Player == null! Must not happen here!");
            }


            // Sets movingEndPoint to the clamped view centered on the selected button; the next
            // line jumps there directly.
            this.UpdateCurrentLocation(this.currentLocationIndex);

            this.UpdateWorldMapPosition(this.movingEndPoint);

            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

        public override void Close()
        {
            if (this.mapCamera != null)
            {
                this.mapCamera.Dispose();
            }
            base.Close();
        }

        /// <summary>
        /// Runs zoom animation, drag and flick handling, easing toward the target, and info panel
        /// toggling, in that order, before the base update.
        /// </summary>
        protected override void Update()
        {
            if (this.userDragged == true)
            {
                // While dragging, zoom shrinks by its own value times the frame time, an
                // exponential zoom-out. For example, 3.0 at Delta 0.016 becomes 2.952; it stops at
                // MinZoom.
                float worldZoomStep = this.worldZoom;

                this.worldZoom -= BralaVan.Time.Delta * worldZoomStep;

                if (this.worldZoom <= MinZoom)
                {
                    this.worldZoom = MinZoom;
                }
            }
            else
            {
                if (this.worldZoom < MaxZoom)
                {
                    // When not dragging, zoom climbs by the remaining gap to MaxZoom times the
                    // frame time, easing in. For example, 1.0 at Delta 0.016 becomes 1.032.
                    float worldZoomStep = MaxZoom - this.worldZoom + 0.0f;

                    this.worldZoom += BralaVan.Time.Delta * worldZoomStep;

                    if (this.worldZoom >= MaxZoom)
                    {
                        this.worldZoom = MaxZoom;
                    }
                }
            }

            if(this.rootControl != null)
            {
                if (this.rootControl.State == ControlState.Pressed)
                {
                    this.userDragged = true;

                    Point inputPos = this.worldPosition;

                    if (Delta.InputSystem.Input.Touch.IsConnected == true)
                    {
                        // The pointer is scaled by MapPreScaleFactor so that it moves in map
                        // units.
                        inputPos = Delta.InputSystem.Input.Touch.Position * MapPreScaleFactor;
                    }
                    else
                    {
                        inputPos = Delta.InputSystem.Input.Mouse.Position * MapPreScaleFactor;
                    }

                    // On the first pressed frame, the offset is captured and the first flick
                    // sample starts.
                    if (this.onDragging == false)
                    {
                        this.dragOffset = inputPos - this.worldPosition;
                        this.onDragging = true;

                        this.dragStartTime = BralaVan.Time.Milliseconds;
                        this.lastDragPosition = this.worldPosition;
                    }

                    inputPos -= this.dragOffset;

                    // The dragged position is clamped before use, so the map cannot be pulled past
                    // its 3.5-unit margins.
                    this.ClampEndPosition(ref inputPos);

                    this.UpdateWorldMapPosition(inputPos);

                    this.movingEndPoint = inputPos;

                    // Restarts the flick sample every half second, so the release velocity
                    // reflects recent movement rather than the whole drag.
                    if (BralaVan.Time.CheckEvery(0.5f) == true)
                    {
                        this.dragStartTime = BralaVan.Time.Milliseconds;
                        this.lastDragPosition = this.worldPosition;
                    }
                }
                else
                {
                    if (this.onDragging == true && this.lastDragPosition != Point.Zero)
                    {
                        // Flick target extends the motion since the last sample, divided by the
                        // elapsed time in tenths of a second. For example, a move of 1.0 unit over
                        // 200 ms divides by 2 and adds 0.5 more.
                        Point flowEndPoint = this.worldPosition + (this.worldPosition - this.lastDragPosition) / ((BralaVan.Time.Milliseconds - this.dragStartTime) / 100.0f);

                        this.ClampEndPosition(ref flowEndPoint);

                        this.movingEndPoint = flowEndPoint;

                        // Clears the sample so the flick is applied only once per release.
                        this.lastDragPosition = Point.Zero;
                    }

                    this.onDragging = false;
                }
            }

            if (this.onDragging == false)
            {
                // Also runs while zoom is below max, because UpdateWorldMapPosition is what passes
                // the animated zoom to the camera distance.
                if (this.movingEndPoint != this.worldPosition || this.worldZoom < MaxZoom)
                {
                    // Moves half the gap scaled by Velocity and the frame time. When that step
                    // would reach or pass the target, it snaps exactly to the target instead.
                    Point movingDiff = (this.movingEndPoint - this.worldPosition) / 2.0f;
                    movingDiff *= Velocity * BralaVan.Time.Delta;

                    float distanceStepEnd = Point.Distance(this.movingEndPoint, this.worldPosition);

                    if (movingDiff.Length < distanceStepEnd)
                    {
                        Point newPosition = this.worldPosition + movingDiff;
                        this.UpdateWorldMapPosition(newPosition);
                    }
                    else
                    {
                        this.UpdateWorldMapPosition(this.movingEndPoint);
                    }
                }
            }

            // The info panel is shown only once zoom exceeds 1.5; dragging zooms out below that
            // and hides it.
            if (this.worldZoom > MinZoom + 0.5f)
            {
                this.HandleSelectedLocation(false, true);
            }
            else
            {
                this.HandleSelectedLocation(false, false);
            }

            base.Update();
        }

        /// <summary>
        /// Stores the pan position, moves the camera to match, then resizes and reprojects every
        /// location button so it stays on its spot on the 3D map.
        /// </summary>
        private void UpdateWorldMapPosition(Point pos)
        {
            this.worldPosition = pos;

            if (this.mapCamera != null)
            {
                // Pan X is negated and Y becomes Z. Moving the camera position by the same offset
                // as its target keeps the viewing angle while panning.
                Vector toPosition = new Vector(-this.worldPosition.X, 0.0f, this.worldPosition.Y);
                Vector offset = toPosition - this.mapCamera.Target;
                this.mapCamera.Target = toPosition;
                this.mapCamera.Position = this.mapCamera.Position + offset;
                this.mapCamera.Distance = 5.0f - this.worldZoom;
            }

            // Projects two points one prescaled button width apart, near the map plane, to measure
            // how many screen units one map unit covers at the current zoom.
            Vector a = new Vector(0.0f, 0.4f, 0.0f);
            Vector a1 = new Vector(WorldLocationButton.DefaultSize.Width * MapPreScaleFactor, 0.4f, 0.0f);

            Vector aP = BralaVan.Screen.Project(a);
            Vector a1P = BralaVan.Screen.Project(a1);

            float scalingFactor = (a1P.X - aP.X) / WorldLocationButton.DefaultSize.Width;
            // Buttons grow and shrink with the map; dividing by 1.5 keeps them smaller than their
            // footprint on the map.
            Size newSize = WorldLocationButton.DefaultSize * (scalingFactor / 1.5f);

            for (int i = 0; i < this.locationButtons.Length; i++)
            {
                this.locationButtons[i].Size = newSize;
                // Buttons are projected slightly above the map plane. Offset Y is negated into Z
                // to match the quad, which extends toward negative Z.
                Vector space = new Vector(this.locationButtons[i].Offset.X, 0.45f, -this.locationButtons[i].Offset.Y);

                Vector projectedSpacePosition = BralaVan.Screen.Project(space);

                // Subtracting half the size centers each button on its projected point.
                Point position = new Point(projectedSpacePosition.X, projectedSpacePosition.Y) - (Point)(this.locationButtons[i].Size / 2.0f);
                this.locationButtons[i].Position = position;
            }
        }

        protected override void Draw()
        {
            // The map quad is drawn before the base UI, so the buttons and panels appear on top of
            // it.
            this.material.Draw(this.geometry, null);

            base.Draw();
        }

        public override void SetButtonNotifications(Scenes endSceneId, bool notify)
        {
        }

        /// <summary>
        /// Wraps by one step only: with 5 locations, -1 becomes 4 and 5 becomes 0. Any other
        /// negative value also gives the last index, and any value of Count or more gives 0.
        /// </summary>
        private int GetWrappedLocationIndex(int index)
        {
            if (index < 0)
            {
                return Level.MetaLevelData.Count - 1;
            }
            else if (index >= Level.MetaLevelData.Count)
            {
                return 0;
            }
            return index;
        }

        /// <summary>
        /// Keeps X in [-(16 - 3.5), -3.5] = [-12.5, -3.5] and Y in about [-7.45, -3.5] for the
        /// current map size, so the view never leaves the map by more than the margin.
        /// </summary>
        private void ClampEndPosition(ref Point endPoint)
        {
            if (endPoint.X > -3.5f)
            {
                endPoint.X = -3.5f;
            }
            else if (endPoint.X <  -(this.worldMapSize.Width - 3.5f))
            {
                endPoint.X = -(this.worldMapSize.Width - 3.5f);
            }
            if (endPoint.Y > -3.5f)
            {
                endPoint.Y = -3.5f;
            }
            else if (endPoint.Y < -(this.worldMapSize.Height - 3.5f))
            {
                endPoint.Y = -(this.worldMapSize.Height - 3.5f);
            }
        }

        /// <summary>
        /// Selects a location with wrap-around, swaps the old button back to its normal icon and
        /// the new one to its "Active" icon, and aims movingEndPoint at the new button.
        /// </summary>
        private void UpdateCurrentLocation(int newLocationId)
        {
            int oldLocationId = this.currentLocationIndex;
            this.currentLocationIndex = this.GetWrappedLocationIndex(newLocationId);

            this.locationLabel.I18nIdentifier = this.locations[this.currentLocationIndex].Name;

            // The old index is reset to its plain icon before the new one is marked. When old and
            // new are the same, the new one ends up active.
            if (oldLocationId > -1)
            {
                UIElementDesign locationSelectorDesign = this.locationButtons[oldLocationId].Design;
                locationSelectorDesign.Background = new Material2DColored(this.locations[oldLocationId].WorldIconName) {
                    DrawLayer = RenderLayer.UI
                };
            }

            if (this.currentLocationIndex > -1)
            {
                UIElementDesign locationSelectorDesign = this.locationButtons[this.currentLocationIndex].Design;
                locationSelectorDesign.Background = new Material2DColored(this.locations[this.currentLocationIndex].WorldIconName + "Active") {
                    DrawLayer = RenderLayer.UI
                };

                // The negated button offset centers the view on that button, shifted by the
                // difference between the background area center and the screen center; then it is
                // clamped.
                this.movingEndPoint = -this.locationButtons[this.currentLocationIndex].Offset + (this.backgroundDrawArea.Center - BralaVan.Screen.Area.Center);
                this.ClampEndPosition(ref this.movingEndPoint);
            }
        }


        /// <summary>
        /// Picks a challenge location and level for the player, stores them in the player data,
        /// makes the location current and saves the account.
        /// </summary>
        private void GenerateNextChallenge()
        {
            BasePlayer playerdata = this.MasterScene.Player;
            if (playerdata == null)
            {
                return;
            }

            List<int> possibleLocations = new List<int>();

            // Starts at 1, so location 0 is never chosen here.
            for (int i = 1; i < this.locations.Length; i++)
            {
                Level.MetaLocation location = this.locations[i];

                if (location != null)
                {
                    if (this.MasterScene.AccountData.Premium == true ||
                        this.locations[i].IsPremium == false)
                    {
                        if (playerdata.Level >= this.locations[i].RequiredCharacterLevel)
                        {
                            // A location unlocked between LevelStartLevel and the current level
                            // wins outright. For example, with start level 4, level 6 and required
                            // levels 1, 3, 5 and 8, the list grows to [1, 2], then location 3
                            // (level 5) replaces it and the loop stops.
                            if (location.RequiredCharacterLevel > playerdata.LevelStartLevel &&
                                location.RequiredCharacterLevel <= playerdata.Level)
                            {
                                possibleLocations.Clear();
                                possibleLocations.Add(i);
                                break;
                            }
                            else
                            {
                                possibleLocations.Add(i);
                            }
                        }
                    }
                }
            }

            if (possibleLocations.Count > 0)
            {
                playerdata.ChallengeLocation = possibleLocations[RandomHelper.RandomInt(0, possibleLocations.Count)];
            }

            // Fallbacks, in order: a random location from the metadata for this premium state and
            // level, then location 1.
            if (playerdata.ChallengeLocation == -1)
            {
                playerdata.ChallengeLocation = Level.MetaLevelData.GetRandomLocationId(
                    (this.MasterScene.AccountData != null && this.MasterScene.AccountData.Premium == true), playerdata.Level);
                if (playerdata.ChallengeLocation == -1)
                {
                    playerdata.ChallengeLocation = 1;
                }
            }

            this.MasterScene.Player.CurrentLocation = this.MasterScene.Player.ChallengeLocation;

            // Level

            List<int> possibleLevels = new List<int>();

            // Same rule as for locations, applied to the levels of the chosen location. Level ids
            // are stored 1-based as i + 1.
            for (int i = 0; i < this.locations[playerdata.ChallengeLocation].Levels.Count; i++)
            {
                Level.MetaLevel metaLevel = this.locations[playerdata.ChallengeLocation].Levels[i];

                if (metaLevel != null && metaLevel.Unlocked(playerdata.Level) == true)
                {
                    int requiredLevel = metaLevel.GetRequiredLevel();
                    if (requiredLevel > playerdata.LevelStartLevel &&
                        requiredLevel <= playerdata.Level)
                    {
                        possibleLevels.Clear();
                        possibleLevels.Add(i + 1);
                        break;
                    }
                    else
                    {
                        possibleLevels.Add(i + 1);
                    }
                }
            }

            if (possibleLevels.Count > 0)
            {
                playerdata.ChallengeLevel = possibleLevels[RandomHelper.RandomInt(0, possibleLevels.Count)];
            }

            if (playerdata.ChallengeLevel == -1)
            {
                playerdata.ChallengeLevel = Level.MetaLevelData.GetRandomLevelId(playerdata.CurrentLocation, playerdata.Level);
                if (playerdata.ChallengeLevel == -1)
                {
                    playerdata.ChallengeLevel = 1;
                }
            }

            // Persists the new challenge.
            this.MasterScene.AccountData.Save();
        }

        #region Event Handlers

        private void LocationClicked(BaseUIElement sender, Delta.InputSystem.Command e)
        {
            e.IsHandled = true;

            // Clearing the drag flag lets Update zoom back in toward the chosen location.
            this.userDragged = false;

            WorldLocationButton b = sender as WorldLocationButton;

            this.UpdateCurrentLocation(b.LocationId);
            // Hides the info panel now, so it is rebuilt for the new location once zoom passes 1.5
            // again.
            this.HandleSelectedLocation(false, false);
        }

        private void LeftButton_Clicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            this.userDragged = false;
            // Dropping zoom to MinZoom hides the panel on the next Update and re-shows it for the
            // new location as the map zooms back in.
            this.worldZoom = MinZoom;

            inputData.IsHandled = true;
            this.UpdateCurrentLocation(this.currentLocationIndex - 1);
        }

        private void RightButton_Clicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            this.userDragged = false;
            this.worldZoom = MinZoom;

            inputData.IsHandled = true;
            this.UpdateCurrentLocation(this.currentLocationIndex + 1);
        }

        /// <summary>
        /// Shows or hides the location panel only when enable differs from the current state. When
        /// showing, it fills the panel from the challenge, the description or a lock reason, and
        /// enables the enter button only for an unlocked location.
        /// </summary>
        private void HandleSelectedLocation(bool showMessage, bool enable)
        {
            MessageResultDelegate resDel = null;

            if (this.infoIsEnabled == enable)
            {
                return;
            }

            this.infoIsEnabled = enable;

            if (this.infoIsEnabled == false)
            {
                this.enterLocationButton.State = ControlState.Disabled;
                this.boxLabel.State = ControlState.Invisible;
                this.locationInfoLabel.State = ControlState.Invisible;

                this.locationInfoLabel.Text = "";
                this.premiumInfoButton.State = ControlState.Invisible;

                this.previewBoxLabel.State = ControlState.Invisible;
                this.previewIconLabel.State = ControlState.Invisible;

                this.locationLabel.I18nIdentifier = "menu_world";

                return;
            }

            // Enter starts disabled; only the last branch below, for a location that is neither
            // premium-locked nor level-locked, enables it.
            this.enterLocationButton.State = ControlState.Disabled;
            this.enterLocationButton.I18nIdentifier = "menu_enter";

            this.boxLabel.State = ControlState.Enabled;
            this.locationInfoLabel.State = ControlState.Enabled;

            this.locationInfoLabel.Text = "";

            this.premiumInfoButton.State = ControlState.Invisible;

            this.previewBoxLabel.State = ControlState.Enabled;
            this.previewIconLabel.State = ControlState.Enabled;

            this.previewIconLabel.BackgroundName = this.locations[this.currentLocationIndex].LocationIconName;

            this.locationLabel.I18nIdentifier = this.locations[this.currentLocationIndex].Name;

            // For the challenged location, the text lists the challenge title, location name, game
            // mode with tier, and the streak bonus.
            if (this.MasterScene.Player.ChallengeLocation == this.currentLocationIndex)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(Language.Get("menu_challenge"));
                stringBuilder.Append("\n\n");
                stringBuilder.Append(Language.Get(this.locations[this.currentLocationIndex].Name));
                stringBuilder.Append("\n");
                // The game mode key is "gamemode_" plus the lowercased GameType name;
                // ChallengeLevel is shifted to 0-based first.
                stringBuilder.Append(Language.Get("gamemode_" + ((GameType)(this.MasterScene.Player.ChallengeLevel - 1)).ToString().ToLower()));
                stringBuilder.Append(" ");

                stringBuilder.Append("(");
                stringBuilder.Append(Language.Get("menu_level"));
                stringBuilder.Append(" ");
                stringBuilder.Append(this.MasterScene.Player.LevelProgressManager.GetMaxUnlockedTier(this.MasterScene.Player.Level, this.MasterScene.Player.ChallengeLocation, this.MasterScene.Player.ChallengeLevel));
                stringBuilder.Append(" ");
                stringBuilder.Append(")");

                stringBuilder.Append("\n\n");
                stringBuilder.Append(Language.Get("menu_challenge_bonus"));
                stringBuilder.Append(":");
                stringBuilder.Append("\n");
                stringBuilder.Append(this.MasterScene.Player.WinningStreakCount);
                stringBuilder.Append(" ");
                stringBuilder.Append(Language.Get("menu_winning_streak"));
                stringBuilder.Append("\n");
                stringBuilder.Append("+ ");
                // The streak scaler is shown as a whole percent; for example, 0.25 is displayed as
                // 25.
                stringBuilder.Append((long)(ValueHelper.GetWinningStreakScalerValue((int)this.MasterScene.Player.WinningStreakCount) * 100));
                stringBuilder.Append("% ");
                stringBuilder.Append(Language.Get("menu_bonus"));
                
                this.locationInfoLabel.Text = stringBuilder.ToString();
            }
            else
            {
                this.locationInfoLabel.Text = Language.Get(this.locations[this.currentLocationIndex].Description);
            }

            // A premium lock is checked first and overrides any text set above. A level lock
            // applies only to locations that are not premium-locked.
            if (this.locations[this.currentLocationIndex].IsPremium && this.MasterScene.AccountData.Premium == false)
            {
                this.locationInfoLabel.Text = Language.Get("menu_goldmember_location_info");
                this.premiumInfoButton.State = ControlState.Enabled;

                this.enterLocationButton.I18nIdentifier = "menu_locked";

                if (showMessage == true)
                {
                    const string CAPTION = "Locked";
                    const string ICON_NAME = "PremiumLockedBig";
                    string MESSAGE = "Sorry, " + Language.Get(this.locations[this.currentLocationIndex].Name) + " location is only available for premium users. Buy just one gold package and you become a gold member for lifetime. Do you want enter the gold shop?";
                    const MessageButton BUTTONS = MessageButton.YesNo;

                    if (resDel == null)
                    {
                        // Answering Yes moves to the gold scene; No just closes the box.
                        resDel = delegate(MessageResult result)
                        {
                            if (result == MessageResult.Yes)
                                this.MasterScene.Next(Scenes.GoldScene);
                        };
                    }

                    MessageClickedDelegate TellMeMoreClick = delegate()
                    {
                        string Website = "http://www.game-premium.example/premium.html";
                        BralaVan.Application.Window.OpenWebsite(Website);
                    };

                    MessageBox.Show(CAPTION, ICON_NAME, MESSAGE, BUTTONS, resDel, TellMeMoreClick);
                }
            }
            else if (this.MasterScene.Player.Level < this.locations[this.currentLocationIndex].RequiredCharacterLevel)
            {
                this.locationInfoLabel.Text = Language.Get("menu_reach_level") + " " + this.locations[this.currentLocationIndex].RequiredCharacterLevel + " " + Language.Get("menu_to_unlock_this_location");
                this.enterLocationButton.I18nIdentifier = "menu_locked";

                if (showMessage == true)
                {
                    MessageBox.Show("Locked", "You have to reach character level " + this.locations[this.currentLocationIndex].RequiredCharacterLevel + " to enter this location.", MessageButton.OK);
                }
            }
            else
            {
                this.enterLocationButton.State = ControlState.Enabled;
            }
        }

        /// <summary>
        /// Confirms the selection, stores it as the player's current location and hands the index
        /// to the location scene before switching to it. If that scene cannot be found, nothing
        /// changes scene.
        /// </summary>
        private void EnterButton_Clicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            inputData.IsHandled = true;

            this.HandleSelectedLocation(true, true);

            this.MasterScene.Player.CurrentLocation = this.currentLocationIndex;

            LocationScene next = this.MasterScene.Get(Scenes.LocationScene) as LocationScene;

            if (next != null)
            {
                next.Location = this.currentLocationIndex;
                this.MasterScene.Next(Scenes.LocationScene);
            }
        }

        private void PremiumInfoClicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            inputData.IsHandled = true;

            string Website = "http://www.game-premium.example/premium.html";
            BralaVan.Application.Window.OpenWebsite(Website);
        }

        protected override void BackExecute()
        {
            // Returns to the main scene by going back when it came from there, otherwise by moving
            // forward to it.
            if (this.MasterScene.PreviousScene == Scenes.MainScene)
            {
                this.MasterScene.Previous();
            }
            else
            {
                this.MasterScene.Next(Scenes.MainScene);
            }
        }

        #endregion
    }
}
