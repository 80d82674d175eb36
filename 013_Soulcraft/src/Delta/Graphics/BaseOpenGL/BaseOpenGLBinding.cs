/*
 * Declares the rendering calls that each concrete OpenGL binding must implement: depth test,
 * viewport, clear color, buffer clearing, texture filtering and error text. Each binding carries a
 * name fixed at construction.
 */
using BralaVan.Dynamic.Attributes;
using Android.Runtime;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes.Graphics;

namespace Delta.Graphics.BaseOpenGL;

[Setting(SettingItems.GraphicModule, true)]
[Preserve(AllMembers = true)]
internal abstract class BaseOpenGLBinding
{
    /// <summary>
    /// Readonly, so the constructor is the only place it is set.
    /// </summary>
    public readonly string Name;

    public BaseOpenGLBinding(string name)
    {
        Name = name;
    }

    public abstract void SetDepthTest(bool enable);

    public abstract void Viewport(int x, int y, int width, int height);

    public abstract void SetClearColor(float r, float g, float b, float a);

    public abstract void Clear(bool clearColorBuffer, bool clearDepthBuffer);

    public abstract void TextureFilteringMode(TextureFilterMode mode);

    public abstract string GetErrorString();
    
}
