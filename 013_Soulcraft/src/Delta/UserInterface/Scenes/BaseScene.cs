using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Effects;
using Delta.UserInterface.Materials;

namespace Delta.UserInterface.Scenes
{
	/// <summary>
	/// A screen of the user interface: an element tree, usually loaded from a layout, that is
	/// opened and closed as a whole and can draw a background and effects.
	/// </summary>
	[HideFromEditor]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public abstract class BaseScene : BaseControl
	{
		private readonly List<BaseEffect> effects;

		/// <summary>
		/// Material drawn over the whole scene area below its children.
		/// </summary>
		public Material Background { get; set; }

		/// <summary>
		/// True between Open and Close.
		/// </summary>
		public bool IsOpen { get; private set; }

		protected BaseScene()
			: this(false)
		{
		}

		protected BaseScene(bool constructFromContent)
			: base(constructFromContent)
		{
			effects = new List<BaseEffect>();
			DefaultMaterial = null;
			DisabledMaterial = null;
			HandleInput = true;
		}

		/// <summary>
		/// Opens the scene.
		/// </summary>
		public virtual void Open()
		{
			IsOpen = true;
		}

		/// <summary>
		/// Closes the scene.
		/// </summary>
		public virtual void Close()
		{
			IsOpen = false;
		}

		/// <summary>
		/// Adds an effect that is updated and drawn with this scene.
		/// </summary>
		public void AddEffect(BaseEffect effect)
		{
			effect.Parent = this;
			effects.Add(effect);
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			foreach (var effect in effects)
			{
				effect.Update();
			}
		}

		protected override void DrawControl()
		{
			if (Background != null)
			{
				Background.Draw(DrawArea, ClipArea);
			}
			foreach (var effect in effects)
			{
				effect.Draw();
			}
			base.DrawControl();
		}
	}
}
