public class Packet_ServerLightLevels
{
    public int SunBrightness;
    public int[] BlockLightlevels;
    public int[] SunLightlevels;
    public byte[] WorldConfiguration;

    /// <summary>
    /// The arrays may be larger than their counts. Only the first count entries are light levels.
    /// </summary>
    public int BlockLightlevelsCount;
    public int BlockLightlevelsLength;
    public int SunLightlevelsCount;
    public int SunLightlevelsLength;

    public void BlockLightlevelsAdd(int value)
    {
        // Capacity doubles when full, starting from 1.
        if (BlockLightlevelsCount >= BlockLightlevelsLength)
        {
            BlockLightlevelsLength = BlockLightlevelsLength == 0 ? 1 : BlockLightlevelsLength * 2;
            System.Array.Resize(ref BlockLightlevels, BlockLightlevelsLength);
        }
        BlockLightlevels[BlockLightlevelsCount++] = value;
    }

    public void SunLightlevelsAdd(int value)
    {
        if (SunLightlevelsCount >= SunLightlevelsLength)
        {
            SunLightlevelsLength = SunLightlevelsLength == 0 ? 1 : SunLightlevelsLength * 2;
            System.Array.Resize(ref SunLightlevels, SunLightlevelsLength);
        }
        SunLightlevels[SunLightlevelsCount++] = value;
    }

    internal void InitializeValues() {
    }
}
