/*
 * Byte-sized codes in which None, Unknown and Special take the values 0xFB, 0xFC and 0xFD after
 * NotUsed.
 */
namespace Hart.Universal.DataTypes
{
    public enum OperatingModeCodes : byte
    {
        Normal,
        NotUsed = 0xfA,
        None,
        Unknown,
        Special
    }
}
