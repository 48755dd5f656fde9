using System.Runtime.CompilerServices;

// The tests drive internal classes such as ExpertRR through their own code.
[assembly: InternalsVisibleTo("ECG.Tests")]
