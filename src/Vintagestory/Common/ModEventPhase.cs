/*
 * Declares four named phases for mod events: Pre, Start, AssetsLoaded and Normal.
 */
namespace Vintagestory.Common;

public enum ModEventPhase
{
	Pre,
	Start,
	AssetsLoaded,
	Normal
}
