/*
 * Queues timed status lines and draws them downward from the top of Area, one line height apart.
 * Each line fades out over its last second and is removed from the front of the queue once
 * expired. Lifetimes advance only inside Render, by Time.Delta each call.
 */
using System.Collections.Generic;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Rendering.Enums;
using BralaVan;

namespace Soulcraft.UI
{
  /// <summary>
  /// Represents a thins layered text which is only used to display status text.
  /// </summary>
  public class StatusText
  {
    /// <summary>
    /// LifeTime counts up from 0 in seconds of Time.Delta until it reaches MaxLifeTime.
    /// </summary>
    public class Status
    {
      public string Text;
      public float LifeTime;
      public float MaxLifeTime;
      public Color TextColor;

      public Status(string text, Color textColor, float lifeTime)
      {
        Text = text;
        MaxLifeTime = lifeTime;
        LifeTime = 0;
        TextColor = textColor;
      }
    }

    public Font Font { get; set; }
    public Rectangle Area { get; set; }
    public TextAlignmentType Alignment { get; set; }
    public const float DefaultLifeTime = 5f;

    public static readonly Color DefaultTextColor = Color.White;
    public static readonly Font DefaultFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(24), RenderLayer.Text);

    private Queue<Status> statusTexts;

    public StatusText()
    {
      statusTexts = new Queue<Status>();
      Font = DefaultFont;
      Area = Rectangle.One;
      Alignment = TextAlignmentType.Left;
    }

    public void Add(string text)
    {
      Add(text, DefaultTextColor, DefaultLifeTime);
    }

    public void Add(string text, Color color)
    {
      Add(text, color, DefaultLifeTime);
    }

    public void Add(string text, Color color, float lifeTime)
    {
      statusTexts.Enqueue(new Status(text, color, lifeTime));
    }

    public void Render()
    {
      // Only Left, Top and Width of Area are used. Each line is one LineHeight tall, so many lines
      // can run past Area's bottom.
      Rectangle rect = new Rectangle(Area.Left, Area.Top, Area.Width, Font.LineHeight);

      foreach (Status status in statusTexts)
      {
        status.LifeTime += Time.Delta;

        // Alpha is the remaining life capped at 1. With a 5 second lifetime a line stays opaque
        // until 4 s and is at alpha 0.5 at 4.5 s.
        Font.Write(rect, status.Text, new Color(status.TextColor, MathHelper.Min(1, status.MaxLifeTime - status.LifeTime)), 0, Alignment);

        rect.Top += Font.LineHeight;
      }

      // Removal stops at the first entry still alive, so an expired line queued behind a
      // longer-lived one stays in the queue, drawn at alpha zero or below, until the lines ahead
      // of it expire.
      while (statusTexts.Count > 0 && statusTexts.Peek().LifeTime >= statusTexts.Peek().MaxLifeTime)
      {
        statusTexts.Dequeue();
      }
    }

    public void Clear()
    {
      statusTexts.Clear();
    }
  }
}
