// Stand-in for the runtime platform's data quality (aaQuality): the 16-bit quality of a value, with the
// quality bits as OPC defines them (bits 7-6: 00 bad, 01 uncertain, 11 good).
namespace ArchestrA
{
    public enum DataQuality : short
    {
        Initializing = 0x20,
        Good = 0xC0,
    }

    public class aaQuality
    {
        public short Quality;

        public aaQuality(short quality)
        {
            Quality = quality;
        }

        public aaQuality(DataQuality quality)
        {
            Quality = (short)quality;
        }

        public static aaQuality FromShort(short quality)
        {
            return new aaQuality(quality);
        }

        public bool IsGood()
        {
            return (Quality & 0xC0) == 0xC0;
        }

        public bool IsBadOrInitializing()
        {
            return (Quality & 0xC0) == 0;
        }
    }
}
