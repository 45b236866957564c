/*
 * Byte codes choosing which trim to undo, with 0x00 meaning all.
 */
namespace Hart.MptSpecific
{
    public enum UndoType : byte
    {
        UndoAll = 0x00,
        UndoSensorTrim = 0x01,
        UndoAnalogOutputTrim = 0x02
    }
}
