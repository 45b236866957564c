/*
 * Single-bit masks for bits 0 to 15. Bits 0 to 7 are byte constants, and bits 8 to 15, named with
 * the hex digits 8 to F, are ushort constants; for example, BITA is 0x400 for bit 10.
 */
namespace Hart
{
    public static class BitNames
    {
        public const byte BIT0 = 0x1;
        public const byte BIT1 = 0x2;
        public const byte BIT2 = 0x4;
        public const byte BIT3 = 0x8;
        public const byte BIT4 = 0x10;
        public const byte BIT5 = 0x20;
        public const byte BIT6 = 0x40;
        public const byte BIT7 = 0x80;
        public const ushort BIT8 = 0x100;
        public const ushort BIT9 = 0x200;
        public const ushort BITA = 0x400;
        public const ushort BITB = 0x800;
        public const ushort BITC = 0x1000;
        public const ushort BITD = 0x2000;
        public const ushort BITE = 0x4000;
        public const ushort BITF = 0x8000;
    }
}
