using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BoltConfig.Tests")]
