/*
 * Byte codes 0 to 7; values 4 to 7 repeat the four modes of 0 to 3 under the TCX2 prefix, so
 * subtracting 4 gives the matching TC member.
 */
namespace SmartDeviceCommunicator.Pages.Functions.MptSpecific
{
    public enum MyCjcTypes : byte
    {
        TC_NO_CJC = 0,
        TC_INTERNAL_CJC = 1,
        TC_EXTERNAL_CJC = 2,
        TC_REMOTE_CJC = 3,
        TCX2_NO_CJC = 4,
        TCX2_INTERNAL_CJC = 5,
        TCX2_EXTERNAL_CJC = 6,
        TCX2_REMOTE_CJC = 7
    };
}
