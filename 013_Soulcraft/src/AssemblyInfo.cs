using System.Reflection;
using System.Runtime.CompilerServices;
#if __MonoCs__
[assembly: AssemblyTitle("Soulcraft")]
[assembly: AssemblyVersion("1.0.0.0")]
#else
using System.Reflection;
#endif
[assembly: InternalsVisibleTo("Delta.Graphics.OpenTK")]
