// Stands in for the Android host: the host program, and the tests, reach the hooks through which Android drives the app.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AndroidHost")]
[assembly: InternalsVisibleTo("Soulcraft.Tests")]
