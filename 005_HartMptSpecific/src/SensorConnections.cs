/*
 * Sensor connection codes 0 to 4, carried as byte 1 of commands 145 and 146.
 */
using System.ComponentModel;

namespace Hart.MptSpecific
{
    public enum SensorConnections : byte
    {
        [Description("2 wire")] _2_Wire = 0,
        [Description("3 wire")] _3_Wire = 1,
        [Description("4 wire")] _4_Wire = 2,
        [Description("2 x 2 wire")] _2x2_Wire = 3,
        [Description("2 x 3 wire")] _2x3_Wire = 4
    }
}
