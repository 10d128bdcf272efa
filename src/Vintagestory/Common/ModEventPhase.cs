using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.MathTools;
using Vintagestory.API.Server;

namespace Vintagestory.Common;

/// <summary>
/// Listed in the order the phases run.
/// </summary>
public enum ModEventPhase
{
	Pre,
	Start,
	AssetsLoaded,
	Normal
}
