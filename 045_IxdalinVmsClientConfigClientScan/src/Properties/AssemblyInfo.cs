using System.Runtime.CompilerServices;

// The scan result provider's merging is tested on a detector of the tests' own (the stand-in discovery reports an
// address once).
[assembly: InternalsVisibleTo("Ixdalin.Tests")]
