/*
 * Output is the zero value, so HasFlag(Output) is true for both members.
 */
using System;

namespace Hart.Universal.Tables
{
    [Flags]
    public enum AnalogChannelFlags
    {
        Output = 0,
        Input = 1
    }
}
