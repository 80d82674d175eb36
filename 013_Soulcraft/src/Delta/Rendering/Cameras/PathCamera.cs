using System.Collections.Generic;
using System.Globalization;
using BralaVan;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Delta.Rendering.Cameras
{
	/// <summary>
	/// Camera that flies along a camera path from the content. The path is a list of keys, each
	/// with a time in seconds, a position and a target; between keys both are interpolated.
	/// </summary>
	public class PathCamera : BaseCamera
	{
		private const string KeyNode = "Key";
		private const string TimeAttribute = "Time";
		private const string PositionAttribute = "Position";
		private const string TargetAttribute = "Target";

		private readonly List<float> keyTimes = new List<float>();
		private readonly List<Vector> keyPositions = new List<Vector>();
		private readonly List<Vector> keyTargets = new List<Vector>();
		private Vector target;
		private float pathTime;

		/// <summary>
		/// Gets or sets the point the camera looks at; the path sets it every frame.
		/// </summary>
		public override Vector Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// Gets or sets whether the path starts again at PathStartTime when it reaches its end.
		/// </summary>
		public bool Loop { get; set; }

		/// <summary>
		/// Gets or sets the offset added to every position and target of the path.
		/// </summary>
		public Vector Offset { get; set; }

		/// <summary>
		/// Gets or sets the rotation of the path around the Z axis in degrees.
		/// </summary>
		public float ZRotation { get; set; }

		/// <summary>
		/// Gets or sets the path time the camera starts at.
		/// </summary>
		public float PathStartTime { get; set; }

		/// <summary>
		/// Gets or sets the path time the camera ends at; 0 for the end of the path.
		/// </summary>
		public float PathEndTime { get; set; }

		/// <summary>
		/// Gets or sets how fast the path is played; 1 is its own speed.
		/// </summary>
		public float SpeedScaler { get; set; }

		/// <summary>
		/// Creates a camera on the path of the given content name.
		/// </summary>
		public PathCamera(string pathName)
			: base(Vector.Zero)
		{
			SpeedScaler = 1.0f;
			Offset = Vector.Zero;
			Loop = false;
			LoadPath(pathName);
			Restart();
		}

		private void LoadPath(string pathName)
		{
			XmlNode pathNode = new XmlContent(pathName).XmlData;
			if (pathNode == null)
			{
				Log.Warning("The camera path '" + pathName + "' couldn't be loaded, the camera stays in place.");
				return;
			}

			foreach (XmlNode key in pathNode.GetAllChildren(KeyNode))
			{
				keyTimes.Add(float.Parse(key.GetAttribute(TimeAttribute), CultureInfo.InvariantCulture));
				keyPositions.Add(Vector.FromString(key.GetAttribute(PositionAttribute)));
				keyTargets.Add(Vector.FromString(key.GetAttribute(TargetAttribute)));
			}
		}

		/// <summary>
		/// Gets the time the path ends at.
		/// </summary>
		private float EndTime
		{
			get
			{
				if (PathEndTime > 0)
				{
					return PathEndTime;
				}
				return keyTimes.Count > 0 ? keyTimes[keyTimes.Count - 1] : 0.0f;
			}
		}

		/// <summary>
		/// Puts the camera back at PathStartTime.
		/// </summary>
		public void Restart()
		{
			pathTime = PathStartTime;
			ApplyPathTime();
		}

		/// <summary>
		/// Moves along the path by the frame time, then updates the view.
		/// </summary>
		public override void Run()
		{
			pathTime += Time.Delta * SpeedScaler;
			if (pathTime > EndTime)
			{
				pathTime = Loop && EndTime > PathStartTime ? PathStartTime + (pathTime - EndTime) % (EndTime - PathStartTime) : EndTime;
			}
			ApplyPathTime();
			base.Run();
		}

		private void ApplyPathTime()
		{
			if (keyTimes.Count == 0)
			{
				return;
			}

			int next = 0;
			while (next < keyTimes.Count && keyTimes[next] < pathTime)
			{
				next++;
			}

			Vector position, pathTarget;
			if (next == 0 || next == keyTimes.Count)
			{
				int key = next == 0 ? 0 : keyTimes.Count - 1;
				position = keyPositions[key];
				pathTarget = keyTargets[key];
			}
			else
			{
				int previous = next - 1;
				float duration = keyTimes[next] - keyTimes[previous];
				float amount = duration > 0 ? (pathTime - keyTimes[previous]) / duration : 1.0f;
				position = keyPositions[previous] + (keyPositions[next] - keyPositions[previous]) * amount;
				pathTarget = keyTargets[previous] + (keyTargets[next] - keyTargets[previous]) * amount;
			}

			Position = RotateAroundZ(position) + Offset;
			target = RotateAroundZ(pathTarget) + Offset;
		}

		private Vector RotateAroundZ(Vector point)
		{
			if (ZRotation == 0)
			{
				return point;
			}
			float sin = MathHelper.Sin(ZRotation);
			float cos = MathHelper.Cos(ZRotation);
			return new Vector(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos, point.Z);
		}
	}
}
