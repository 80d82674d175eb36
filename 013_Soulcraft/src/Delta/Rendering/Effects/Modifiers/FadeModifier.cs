using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Modifies the alpha value of the particle.
  /// </summary>
  public class FadeModifier : BaseModifier
  {
    /// <summary>
    /// Gets or sets the alpha fade.
    /// </summary>
    /// <value>The alpha fade.</value>
    public Range AlphaFade;
    /// <summary>
    /// Gets or sets the advanced alpha fade.
    /// </summary>
    /// <value>The advanced alpha fade.</value>
    public Graph AdvancedAlphaFade;
    /// <summary>
    /// Gets or sets the red graph.
    /// </summary>
    /// <value>The red graph.</value>
    public Graph RedGraph;
    /// <summary>
    /// Gets or sets the green graph.
    /// </summary>
    /// <value>The green graph.</value>
    public Graph GreenGraph;
    /// <summary>
    /// Gets or sets the blue graph.
    /// </summary>
    /// <value>The blue graph.</value>
    public Graph BlueGraph;

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal override void Process(Particle particle)
    {
      // Lifetime as a fraction of the maximum, for example 0.5 at half life; a MaxLifeTime of zero
      // gives a division by zero.
      float maxLifeTimeInPercent = particle.LifeTime / particle.MaxLifeTime;
      // When an advanced graph is set it overrides the simple range.
      particle.BlendColor.A = AdvancedAlphaFade != null ? AdvancedAlphaFade.GetValue(maxLifeTimeInPercent) : AlphaFade.GetValue(maxLifeTimeInPercent);
      // besides the alpha fade, also the color can be adjusted over the time
      if (RedGraph != null)
        particle.BlendColor.R = particle.BlendColorStarted.R * RedGraph.GetValue(maxLifeTimeInPercent);
      if (GreenGraph != null)
        particle.BlendColor.G = particle.BlendColorStarted.G * GreenGraph.GetValue(maxLifeTimeInPercent);
      if (BlueGraph != null)
        particle.BlendColor.B = particle.BlendColorStarted.B * BlueGraph.GetValue(maxLifeTimeInPercent);
    }
  }
}
