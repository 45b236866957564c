/*
 * CJC type codes, carried as byte 2 of commands 145 and 146.
 */
namespace Hart.MptSpecific
{
    public enum CjcTypes : byte
    {
        NoCJC = 0,
        WithCJC = 1,
        ExternalCJC = 2,
        RemoteCJC = 3
    }
}
