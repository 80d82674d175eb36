namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Modifies the size of a particle.
  /// </summary>
  public class SizeModifier : BaseModifier
  {
    /// <summary>
    /// Gets or sets the size graph.
    /// </summary>
    /// <value>The size graph.</value>
    public Graph SizeGraph;

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal override void Process(Particle particle)
    {
      float maxLifeTimeInPercent = particle.LifeTime / particle.MaxLifeTime;
      // The graph value scales the start size, not the current one, so the change does not
      // compound between frames.
      float percentage = SizeGraph.GetValue(maxLifeTimeInPercent);
      particle.Width = particle.WidthStarted * percentage;
      particle.Height = particle.HeightStarted * percentage;
    }
  }
}
