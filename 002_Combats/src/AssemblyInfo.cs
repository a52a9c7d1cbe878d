/*
 * The Player builds the scenes as Unity's player loads them, with the game's internal scripts
 * among their components (MissionsRow), and the tests read them.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Combats.Tests")]
