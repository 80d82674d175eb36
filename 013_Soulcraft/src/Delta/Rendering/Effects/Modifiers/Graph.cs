using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Delta.Rendering.Effects.Modifiers
{
	/// <summary>
	/// A curve given by points, linear between them and flat beyond the first and last point.
	/// Effects use it for values over the life of a particle (x from 0 to 1). As text a graph is
	/// "x,y;x,y;..." with invariant numbers.
	/// </summary>
	public class Graph
	{
		private readonly List<float> xs = new List<float>();
		private readonly List<float> ys = new List<float>();

		/// <summary>
		/// Gets whether this graph is a default that was not loaded or set on purpose: graphs from
		/// CreateInvalid and from text that couldn't be read.
		/// </summary>
		public bool InvalidLoad { get; private set; }

		/// <summary>
		/// Creates an empty graph.
		/// </summary>
		public Graph()
		{
		}

		/// <summary>
		/// Creates a straight line from the start value at 0 to the end value at 1.
		/// </summary>
		public Graph(float startValue, float endValue)
		{
			Add(0, startValue);
			Add(1, endValue);
		}

		/// <summary>
		/// Creates an empty graph marked as a default (InvalidLoad).
		/// </summary>
		public static Graph CreateInvalid()
		{
			return new Graph { InvalidLoad = true };
		}

		/// <summary>
		/// Reads a graph written by ToString; text that can't be read gives a graph marked
		/// InvalidLoad that is flat at 1.
		/// </summary>
		public static Graph FromString(string text)
		{
			var graph = new Graph();
			if (!string.IsNullOrEmpty(text))
			{
				foreach (string point in text.Split(';'))
				{
					string[] values = point.Split(',');
					float x, y;
					if (values.Length == 2 &&
					    float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					    float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					{
						graph.Add(x, y);
					}
					else
					{
						graph.xs.Clear();
						graph.ys.Clear();
						break;
					}
				}
			}

			if (graph.xs.Count == 0)
			{
				graph = CreateInvalid();
				graph.Add(0, 1);
				graph.Add(1, 1);
			}
			return graph;
		}

		/// <summary>
		/// Adds a point; points are kept sorted by x, and a point at an existing x replaces it.
		/// </summary>
		public void Add(float x, float y)
		{
			int index = 0;
			while (index < xs.Count && xs[index] < x)
			{
				index++;
			}
			if (index < xs.Count && xs[index] == x)
			{
				ys[index] = y;
				return;
			}
			xs.Insert(index, x);
			ys.Insert(index, y);
		}

		/// <summary>
		/// Gets the value of the curve at x; 0 for a graph without points.
		/// </summary>
		public float GetValue(float x)
		{
			if (xs.Count == 0)
			{
				return 0.0f;
			}
			if (x <= xs[0])
			{
				return ys[0];
			}
			int last = xs.Count - 1;
			if (x >= xs[last])
			{
				return ys[last];
			}

			int next = 1;
			while (xs[next] < x)
			{
				next++;
			}
			float amount = (x - xs[next - 1]) / (xs[next] - xs[next - 1]);
			return ys[next - 1] + (ys[next] - ys[next - 1]) * amount;
		}

		/// <summary>
		/// Gets the area under the curve, moved by the offset, from 0 to x: the integral of
		/// GetValue(t) + offset.
		/// </summary>
		public float GetIntegratedValue(float x, float offset)
		{
			float area = offset * x;
			if (xs.Count == 0 || x == 0)
			{
				return area;
			}

			// Sum trapezoids between the points the interval touches; the curve is flat outside
			// its first and last point.
			float from = 0.0f;
			float fromValue = GetValue(from);
			var stops = new List<float>();
			foreach (float pointX in xs)
			{
				if (pointX > from && pointX < x)
				{
					stops.Add(pointX);
				}
			}
			stops.Add(x);
			foreach (float to in stops)
			{
				float toValue = GetValue(to);
				area += (fromValue + toValue) * 0.5f * (to - from);
				from = to;
				fromValue = toValue;
			}
			return area;
		}

		public override string ToString()
		{
			var text = new StringBuilder();
			for (int index = 0; index < xs.Count; index++)
			{
				if (index > 0)
				{
					text.Append(';');
				}
				text.Append(xs[index].ToString(CultureInfo.InvariantCulture));
				text.Append(',');
				text.Append(ys[index].ToString(CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}
	}
}
