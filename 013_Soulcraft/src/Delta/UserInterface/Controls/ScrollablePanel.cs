/*
 * Hosts scrollable content inside an inner ScrollPanel plus a Slider, and moves the panel's
 * ScrollValue with momentum. Drags and the mouse wheel feed two opposing speeds, velocity forward
 * and negativeVelocity backward. UpdateControl decays these by friction, applies them and clamps
 * the result each update, while a separate target position eases the value toward ScrollTo and
 * ScrollPosition requests. With overscrolling on, a marker material is drawn past the last
 * element, and releasing a drag far enough raises MaxValueReached. A card animation slides the
 * content by animating ChildMargin and reports the end through OnCardAnimationFinished.
 * HandleDirtyFlag computes the scroll limit and marker rectangle that UpdateControl reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BralaVan;
using Delta.InputSystem;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Delta.Utilities.Xml;
using InputCommand = Delta.UserInterface.Commands.InputCommand;
using InputState = Delta.UserInterface.Commands.InputState;

namespace Delta.UserInterface.Controls
{
    /// <summary>
    /// Basic hierarchical ui element which can contain further elements.
    /// </summary>
    [DisplayName("ScrollablePanel")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ScrollablePanel : StackPanel
    {
        #region Events

        public delegate void CardAnimationHasFinished(CardAnimationState oldState);

        /// <summary>
        /// Raised with the state that just ended, after the state has been reset to None and the
        /// cached overscroll setting restored.
        /// </summary>
        public event CardAnimationHasFinished OnCardAnimationFinished;

        public delegate void MaxScrollValueReached(ScrollablePanel sender);

        /// <summary>
        /// Raised on drag release when the overscroll marker was pulled far enough in, after the
        /// position has jumped to the last element.
        /// </summary>
        public event MaxScrollValueReached MaxValueReached;

        #endregion

        #region Properties

        private const string ShowScrollbarProperty = "ShowScrollbar";

        /// <summary>
        /// Does the scrollbar fadein and out depending on if the mouse is over/in the area.
        /// </summary>
        [Browsable(true)]
        [Category("Scrollbar")]
        [DisplayName("FadeIn/Out")]
        [Description("Enables fade in/out of scrolling elements")]
        public bool FadeInOut
        {
            get;
            set;
        }

        /// <summary>
        /// Scrollbar orientation.
        /// </summary>
        [Browsable(true)]
        [Category("Scrollbar")]
        [DisplayName("ScrollbarOrientation")]
        [Description("Orientation of the scrollbar")]
        public OrientationType ScrollbarOrientation
        {
            get
            {
                return Scrollbar.Orientation;
            }

            set
            {
                // The scroll axis is pushed to both the slider and the inner panel. The inner
                // panel aligns its children at the start of the scroll axis, while this outer
                // stack and the slider are arranged across it; horizontal scrolling, for example,
                // puts the slider at the top, stretched full width.
                Scrollbar.Orientation = value;
                panel.scrollingOrientation = value;
                panel.ChildAlignment = (value == OrientationType.Vertical) ? StackPanelChildAlignment.Top : StackPanelChildAlignment.Left;

                switch (Scrollbar.Orientation)
                {
                    case OrientationType.Horizontal:
                        ChildAlignment = StackPanelChildAlignment.Top;
                        Scrollbar.HorizontalAlignment = HorizontalAlignmentType.Strech;
                        Scrollbar.VerticalAlignment = VerticalAlignmentType.Top;
                        break;
                    case OrientationType.Vertical:
                        ChildAlignment = StackPanelChildAlignment.Left;
                        Scrollbar.HorizontalAlignment = HorizontalAlignmentType.Left;
                        Scrollbar.VerticalAlignment = VerticalAlignmentType.Strech;
                        break;
                }

                dirtyFlag = true;
            }
        }

        /// <summary>
        /// The distance in pixels of the elements within the panel.
        /// </summary>
        [Browsable(false)]
        public float ChildMargin
        {
            get
            {
                return panel.ChildMargin;
            }

            set
            {
                panel.ChildMargin = value;
            }
        }

        protected float minChildMargin;

        /// <summary>
        /// The default neutral position from which arise the overscrolling to see a new Card or back
        /// </summary>
        public float MinChildMargin
        {
            get
            {
                return minChildMargin;
            }

            set
            {
                minChildMargin = value;
            }
        }

        /// <summary>
        /// The slider of the panel.
        /// </summary>
        public Slider Scrollbar
        {
            get;
            set;
        }

        /// <summary>
        /// Show scrollbar?
        /// </summary>
        [Browsable(true)]
        [Category("Scrollbar")]
        [DisplayName("ShowScrollbar")]
        [Description("Is the scrollbar visible?")]
        public bool ShowScrollbar
        {
            get
            {
                return Scrollbar.Visible;
            }

            set
            {
                Scrollbar.Visible = value;
            }
        }

        /// <summary>
        /// The current relative scroll position.
        /// </summary>
        public float ScrollPosition
        {
            get
            {
                return panel.ScrollValue;
            }

            set
            {
                // Setting the live value and the easing target together keeps UpdateControl from
                // pulling the position back toward an old target.
                panel.ScrollValue = value;
                scrollTargetPosition = value;
            }
        }

        public float MaxScrollValue
        {
            get
            {
                float maxScrollValue = panel.MaxElementPosition;

                // With overscrolling, the element range is counted twice plus the margin. For
                // example, MaxElementPosition 1.4 and ChildMargin 0.02 give 2.82, against 1.4
                // without overscrolling.
                if (UseOverscrolling)
                {
                    maxScrollValue += ChildMargin + panel.MaxElementPosition;
                }

                return maxScrollValue;
            }
        }

        /// <summary>
        /// Disables/Enables overscrolling.
        /// </summary>
        [Browsable(false)]
        public bool UseOverscrolling
        {
            get
            {
                return useOverScrolling;
            }

            set
            {
                useOverScrolling = value;
                // The setting is also cached, so a card animation, which writes the field directly
                // to switch overscrolling off, can restore it afterwards.
                cacheUseCardOverscrolling = value;

                if (value)
                {
                    panel.ClampedScrollValue = 0;
                }
                else
                {
                    panel.ClampedScrollValue = 1;
                }
            }
        }

        /// <summary>
        /// Auto select a new element when the scroll value changes.
        /// </summary>
        public bool AutoSelectNewElement
        {
            get
            {
                return panel.AutoSelectNewElement;
            }
            set
            {
                panel.AutoSelectNewElement = value;
            }
        }

        #endregion

        #region Member

        /// <summary>
        /// Set by DragStart and cleared on release; while it is true, UpdateControl turns
        /// currentSwipePosition into velocity each update.
        /// </summary>
        private bool isSwiping;
        /// <summary>
        /// velocity can go negative when a drag pulls back; both speeds are clamped to ±Friction
        /// after decay.
        /// </summary>
        private float velocity;
        private float negativeVelocity;
        private Point dragStartPosition;
        private Point currentSwipePosition;
        private float dragStartScrollValue;

        private Material OverScrollMaterial;
        /// <summary>
        /// Marker rectangle past the last element; HandleDirtyFlag resets it and UpdateControl
        /// moves its Left edge with the scroll value.
        /// </summary>
        private Rectangle OverScrollDrawArea;
        protected const float CardAcceleration = 7.0f;
        private bool useOverScrolling;
        private ScrollPanel panel;
        /// <summary>
        /// Easing target in scroll units, approached by UpdateControl at 3.5 per unit of
        /// Time.Delta.
        /// </summary>
        private float scrollTargetPosition;

        private Rectangle visibleDrawArea;

        protected bool cacheUseCardOverscrolling;
        protected CardAnimationState cardAnimationState;
        private bool cardAnimationFinishedCalled;
        /// <summary>
        /// Scroll limit from HandleDirtyFlag: the last element position plus ChildMargin plus the
        /// last child's width.
        /// </summary>
        private float maxScrollChildValue;
        /// <summary>
        /// Friction is both the decay rate and the speed cap; VelocityFactor scales the drag gap
        /// into speed.
        /// </summary>
        private const float Friction = 2.0f;
        private const float VelocityFactor = 4.0f;
        /// <summary>
        /// When set, UpdateControl skips all scrolling and UpdateScrollValue returns at once, but
        /// the card animation still runs.
        /// </summary>
        public bool LockScrolling;
        #endregion

        #region Constructors

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public ScrollablePanel() : this(false)
        {
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="constructFromContent">Sets if the object should be constructed from XML content ot not (default=false)</param>
        public ScrollablePanel(bool constructFromContent) : base(constructFromContent)
        {
            Size = new Size(0.3f, 0.15f);
            isSwiping = false;
            ChildAlignment = StackPanelChildAlignment.Left;
            ChildDistribution = StackPanelChildDistribution.Compact;

            if (!constructFromContent)
            {
                // Only code-built instances create the inner panel and slider here; content-built
                // ones get the panel in AssignReferences.
                panel = new ScrollPanel
                {
                    HorizontalAlignment = HorizontalAlignmentType.Strech,
                    VerticalAlignment = VerticalAlignmentType.Strech,
                    Identifier = "ScrollPanel",
                    Dynamic = true
                };
            
                Add(panel);

                Scrollbar = new Slider
                {
                    HorizontalAlignment = HorizontalAlignmentType.Left,
                    VerticalAlignment = VerticalAlignmentType.Strech,
                    Orientation = OrientationType.Horizontal,
                    Dynamic = true
                };
                Scrollbar.SetValue(0);

                Add(Scrollbar);

                // Self-assignment runs the orientation setter, so the panel and slider alignment
                // match the slider's initial horizontal orientation.
                ScrollbarOrientation = Scrollbar.Orientation;

                visibleDrawArea = panel.DrawArea;
            }

            // The marker material is created for every instance but is drawn only while
            // overscrolling is on.
            OverScrollMaterial = new Material("TileNext");

            OverScrollMaterial.KeepAspectRatio = KeepAspectRatioType.Height;

            dirtyFlag = true;
            HandleInput = true;
            velocity = 0;
            UseOverscrolling = false;
            LockScrolling = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            // After disposal the margin returns to its resting value, dropping any card animation
            // offset.
            ChildMargin = minChildMargin;
        }

        public void AddContentAtPosition(BaseElement element, int position)
        {
            panel.AddAtPosition(element, position);
        }

        /// <summary>
        /// Add content to the scrollable panel.
        /// </summary>
        /// <param name="element">Element to add.</param>
        public void AddContent(BaseElement element)
        {
            panel.Add(element);
            // Marking dirty makes HandleDirtyFlag recompute the scroll limit for the new content.
            dirtyFlag = true;
        }

        public void ResetScrolling()
        {
            // Stops the swipe and all momentum; the position and easing target are left as they
            // are.
            isSwiping = false;
            velocity = 0;
            negativeVelocity = 0;
            
        }

        public void ForcePanelUpdate()
        {
            // Makes the inner panel rebuild and this control recompute its limit and marker.
            panel.ForcePanelUpdate = true;
            dirtyFlag = true;
        }

        /// <summary>
        /// Remove content from the panel.
        /// </summary>
        /// <param name="element">Element to remove.</param>
        public void RemoveContent(BaseElement element)
        {
            panel.Remove(element);
            panel.dirtyFlag = true;
            dirtyFlag = true;
        }

        public void RemoveAllContent()
        {
            // Speeds and position (including its target) are zeroed before removal, so no leftover
            // momentum scrolls the emptied panel.
            Scrollbar.SetValue(0);
            velocity = 0;
            negativeVelocity = 0;
            ScrollPosition = 0;
            panel.RemoveAll();
        }

        /// <summary>
        /// Returns the content of the specified type and name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">name of the content</param>
        /// <returns></returns>
		public T GetContent<T>(string name) where T : BaseElement
        {
            return panel.GetChild<T>(name);
        }

        /// <summary>
        /// Returns a list of the specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetContent<T>() where T : BaseElement
        {
            var contentList = new List<T>();

            // Collects the elements of type T in the order ForEachElement visits them.
            panel.ForEachElement(delegate (BaseElement element)
            {
                if (element is T)
                {
                    contentList.Add((T) element);
                }

                return true;
            });

            return contentList;
        }

        #region Update

        /// <summary>
        /// Does the actual update of the ui control.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Scrolling is skipped entirely while locked or while no inner panel exists.
            if (panel != null && !LockScrolling)
            {
                // During a swipe, the drag sets velocity. Otherwise wheel up adds 0.3 per delta
                // unit to negativeVelocity and wheel down adds to velocity, so a wheel delta of 2
                // adds 0.6.
                if (isSwiping)
                {
                    UpdateScrollValue(currentSwipePosition);
                }
                else
                {
                    if (Input.Mouse.ScrollWheelDelta > 0)
                    {
                        negativeVelocity += Input.Mouse.ScrollWheelDelta * 0.3f;
                    }
                    else if (Input.Mouse.ScrollWheelDelta < 0)
                    {
                        velocity += Input.Mouse.ScrollWheelDelta * -0.3f;
                    }
                }
                // Each update removes Friction × Time.Delta of the speed, e.g. 1.0 with Time.Delta
                // 0.02 drops to 0.96; the speed is then capped at ±2.
                velocity -= velocity * Friction * Time.Delta;
                velocity = MathHelper.Clamp(velocity, -Friction, Friction);

                negativeVelocity -= negativeVelocity * Friction * Time.Delta;
                negativeVelocity = MathHelper.Clamp(negativeVelocity, -Friction, Friction);

                float maxScrollValue = maxScrollChildValue;
                // The overscroll limit extends the base limit by ChildMargin plus the marker
                // width. With scrollable content the marker trails the last element; with none it
                // trails ChildMargin from the start.
                if (UseOverscrolling)
                {
                    float offset = 0;
                    float maxValue = 1.0f;

                    if (maxScrollValue > 0)
                    {
                        offset = Math.Max(panel.ScrollValue - maxScrollValue, 0);
                        maxValue = panel.MaxElementPosition + ChildMargin;
                    }
                    else
                    {
                        maxScrollValue = 0;
                        offset = panel.ScrollValue;
                        maxValue = ChildMargin;
                    }

                    maxScrollValue += ChildMargin + OverScrollMaterial.Size.Width;

                    // The marker's left edge moves left as ScrollValue grows. Below 1.0 the
                    // content is pushed back with a negativeVelocity of at least 0.2, more the
                    // further it went (Left 0.7 gives 0.3); otherwise any overshoot past the base
                    // limit is added to the limit.
                    OverScrollDrawArea.Left = 1.0f + maxValue - panel.ScrollValue - ChildMargin + (OverScrollMaterial.Size.Width * 0.5f);

                    if (OverScrollDrawArea.Left < 1.0f)
                    {
                        negativeVelocity = Math.Max(0.2f, 1 - OverScrollDrawArea.Left);
                    }
                    else
                    {
                        maxScrollValue += offset;
                    }
                }

                // Records whether the value already sat at the limit, so the bounce below fires
                // only on the update that first reaches it.
                bool bInside = (panel.ScrollValue == maxScrollValue);

                // Applies the net speed and clamps to 0..limit, e.g. 0.5 + (1.0 − 0.2) × 0.02 =
                // 0.516.
                panel.ScrollValue = Math.Max(0, Math.Min(panel.ScrollValue + (velocity - negativeVelocity) * Time.Delta, maxScrollValue));
            
                // Eases at 3.5 × Time.Delta while more than 0.1 from the target. Within 0.1 the
                // target is reset to the current value, so momentum and drags do not fight a stale
                // target.
                if (scrollTargetPosition - panel.ScrollValue > 0.1f)
                {
                    panel.ScrollValue += 3.5f * Time.Delta;
                }
                else if (panel.ScrollValue - scrollTargetPosition > 0.1f)
                {
                    panel.ScrollValue -= 3.5f * Time.Delta;
                }
                else
                {
                    scrollTargetPosition = panel.ScrollValue;
                }

                // When reaching the max scrollvalue reset the velocity
                if (bInside == false && panel.ScrollValue == maxScrollValue)
                {
                    // Besides stopping forward speed, a small negativeVelocity of 0.06 gives a
                    // slight bounce back from the limit.
                    panel.ForcePanelUpdate = true;
                    negativeVelocity = 0.06f;
                    velocity = 0;
                }
            }

            if (cardAnimationState == CardAnimationState.MoveIn)
            {
                // MoveIn shrinks ChildMargin toward minChildMargin by Time.Delta ×
                // CardAcceleration × gap, with the gap capped at 0.4 and the step at 0.1. From 1.0
                // toward 0.05 with Time.Delta 0.02, the first step is 0.02 × 7 × 0.4 = 0.056. Once
                // within 0.0005 the finish is reported a single time.
                float accelerationChildMargin = ChildMargin - minChildMargin;

                if (accelerationChildMargin > 0.0005f)
                {
                    accelerationChildMargin = MathHelper.Min(Math.Abs(accelerationChildMargin), 0.4f);
                    float diff = (Time.Delta * CardAcceleration) * (accelerationChildMargin);
                    ChildMargin -= Math.Min(diff, 0.1f);
                    dirtyFlag = true;
                }

                if (accelerationChildMargin < 0.0005f && cardAnimationFinishedCalled == false)
                {
                    cardAnimationFinishedCalled = true;
                    CardAnimationFinished();
                }
            }
            else if (cardAnimationState == CardAnimationState.MoveOut)
            {
                // MoveOut grows ChildMargin while it is below ScrollPosition + 1.0, aiming at
                // ScrollPosition + 1.2 with the same capped step. It ends once ChildMargin reaches
                // 1.0; CardAnimationFinished resets the state, so this fires once.
                if(ChildMargin < ScrollPosition + 1.0f)
                {
                    float accelerationChildMargin = ScrollPosition + 1.2f - ChildMargin;
                    accelerationChildMargin = MathHelper.Min(Math.Abs(accelerationChildMargin), 0.4f);
                    float diff = (Time.Delta * CardAcceleration) * (accelerationChildMargin);
                    ChildMargin += Math.Min(diff, 0.1f);
                    dirtyFlag = true;
                }

                if (ChildMargin >= 1.0f)
                {
                    CardAnimationFinished();
                }
            }
            else
            {
                // With no animation, the margin is held at its resting value on every update.
                ChildMargin = minChildMargin;
            }
        }

        ///<summary>
        ///Can return scrollposition outside of the scrollpanels range! Clamping recommended!
        ///</summary>
        public float ScreenToScrollValue(Point position)
        {
            return panel.ScreenToScrollValue(position);
        }

        public void ScrollTo(float target)
        {
            // Only the upper end is limited, by the value HandleDirtyFlag last computed;
            // UpdateControl then eases toward the target.
            scrollTargetPosition = Math.Min(target, maxScrollChildValue);
        }

        public void UpdateScrollValue(Point position)
        {
            if (LockScrolling)
                return;
            
            // Converts finger travel into scroll units and aims at the drag-start value plus that
            // travel. The speed is Friction × VelocityFactor = 8 times the remaining gap, so a gap
            // of 0.1 gives 0.8; it is recomputed every update while swiping.
            float dragEnd = panel.ScreenToScrollValue(dragStartPosition) - panel.ScreenToScrollValue(position);
            float scrollPosition = dragStartScrollValue + dragEnd;
            var dragDelta = Friction * (scrollPosition - panel.ScrollValue);
            velocity = dragDelta * VelocityFactor;
        }

        /// <summary>
        /// Sets the specified element as the selected element in the panel.
        /// </summary>
        /// <param name="control">Control to select.</param>
        public void SetSelectedElement(BaseControl control)
        {
            if (panel != null)
            {
                panel.SetSelectedElement(control);
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Assigns all class variables for this control.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            
            // Rebinds the inner panel by the identifier the constructor gives it.
            panel = this.GetChild<ScrollPanel>("ScrollPanel", true);

            if (panel != null)
            {
                panel.HandleInput = true;
            }

            // The loaded ChildMargin becomes the resting margin unless it equals 1.0, the value
            // MoveIn starts from.
            if(ChildMargin != 1.0f)
            {
                minChildMargin = ChildMargin;
            }

            // Overscrolling starts off, but the cache is true, so it switches on when a card
            // animation finishes or is stopped.
            UseOverscrolling = false;
            cacheUseCardOverscrolling = true;
        }

        #endregion

        #region Input

        /// <summary>
        ///     Handles relevant input commands if given.
        /// </summary>
        /// <param name="command">The command to handle.</param>
        /// <param name="handledChild">The child that already handled this command.</param>
        /// <returns>Always false.</returns>
        protected override bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl handledChild = null)
        {
            if (command.State == InputState.DragStart)
            {
                // DragStart cancels momentum and records the start point and scroll value that
                // UpdateScrollValue measures from.
                isSwiping = true;
                dragStartPosition = command.Position;
                currentSwipePosition = command.Position;
                dragStartScrollValue = panel.ScrollValue;
                negativeVelocity = 0;
                velocity = 0;
            }
            else if (command.State == InputState.Drag)
            {
                currentSwipePosition = command.Position;
            }
            else if (command.State == InputState.DragReleased)
            {
                isSwiping = false;

                if (UseOverscrolling)
                {
                    // A marker edge more than ChildMargin below 1.0 jumps to the last element and
                    // raises MaxValueReached. One within ChildMargin of 1.0 is pushed back with
                    // negativeVelocity 0.1.
                    if (OverScrollDrawArea.Left + ChildMargin < 1.0f)
                    {
                        ScrollPosition = panel.MaxElementPosition;

                        if(MaxValueReached != null)
                        {
                            MaxValueReached(this);
                        }
                    }
                    else if (OverScrollDrawArea.Left - ChildMargin < 1.0f)
                    {
                        negativeVelocity = 0.1f;
                    }
                }
            }

            return false;
        }

        #endregion

        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();

            if(panel != null)
            {
                // The marker is reset to 0.1 wide at Left 1.0, 75% of the panel's height, and
                // centered vertically by a 12.5% top offset.
                OverScrollDrawArea = new Rectangle
                {
                    Height = panel.DrawArea.Height * 0.75f,
                    Width = 0.1f,
                    Left = 1.0f,
                    Top = panel.DrawArea.Top + panel.DrawArea.Height * 0.125f
                };
            }


            // Only first-level children count. For example, MaxElementPosition 1.4, ChildMargin
            // 0.02 and a last child 0.3 wide give a limit of 1.72; empty content leaves just
            // position plus margin.
            List<BaseElement> childList = panel.GetChildren(0);

            float lastChildWidth = 0;

            if (childList != null && childList.Count > 0)
            {
                lastChildWidth = childList[childList.Count - 1].Size.Width;
            }

            maxScrollChildValue = panel.MaxElementPosition + ChildMargin + lastChildWidth;
        }

        /// <summary>
        /// Draws the component.
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();
            
            if (UseOverscrolling && OverScrollMaterial != null)
            {
                // Drawn clipped to this control's ClipArea.
                OverScrollMaterial.Draw(OverScrollDrawArea, ClipArea);
            }
        }

        public bool ForEachContentElement(ElementDelegate elementDelegate)
        {
            // Returns false when there is no inner panel, otherwise whatever the panel's iteration
            // returns.
            if (panel != null)
            {
                return panel.ForEachElement(elementDelegate);
            }

            return false;
        }

        public void StartCardAnimation(CardAnimationState state)
        {
            // A real animation first restores the resting margin so that it is what gets recorded
            // as minChildMargin.
            if(state != CardAnimationState.None)
                ChildMargin = minChildMargin;

            // Writing the field bypasses the setter, so cacheUseCardOverscrolling keeps the
            // setting to restore later.
            useOverScrolling = false;

            minChildMargin = ChildMargin;

            cardAnimationState = state;
            cardAnimationFinishedCalled = false;
            // MoveIn starts the content off at 1.0 and slides it back; any other state starts from
            // the current scroll position.
            if (state == CardAnimationState.MoveIn)
            {
                ChildMargin = 1.0f;
            }
            else
            {
                ChildMargin = ScrollPosition;
            }
        }

        public void StopCardAnimation()
        {
            // Restores the cached overscroll setting and the resting margin, forcing a panel
            // rebuild when overscrolling comes back on.
            UseOverscrolling = cacheUseCardOverscrolling;
            ChildMargin = minChildMargin;

            if (cacheUseCardOverscrolling)
            {
                ForcePanelUpdate();
            }
        }

        public CardAnimationState GetAnimationState()
        {
            return cardAnimationState;
        }

        protected virtual void CardAnimationFinished()
        {
            var oldState = cardAnimationState;
            // The state is cleared before the event is raised, so a handler sees None when it
            // runs.
            cardAnimationState = CardAnimationState.None;
            UseOverscrolling = cacheUseCardOverscrolling;
            if(OnCardAnimationFinished != null)
                OnCardAnimationFinished(oldState);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode xmlNode = base.SaveToXml(parentNode, info);
            // Written in every load/save mode as True or False, which bool.Parse reads back.
            xmlNode.AddAttribute(ShowScrollbarProperty, ShowScrollbar.ToString());
            return xmlNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            ShowScrollbar = bool.Parse(node.GetAttribute(ShowScrollbarProperty, false));
        }

        #endregion
    }
}
