/*
 * Byte codes in which Mpt2 and Mpt4 to Mpt8 all hold 0x7A, so those members compare equal.
 */
namespace Hart.Universal.Tables
{
    public enum Brasatra : byte
    {
        Mpc1 = 0x7F,
        Mpc2 = 0x7E,
        Mpc3 = 0x7D,
        Mpc4 = 0x7C,
        Mpc5 = 0x7B,
        Mpt2 = 0x7A,
        Mpt3 = 0x79,
        Mpt4 = 0x7A,
        Mpt5 = 0x7A,
        Mpt6 = 0x7A,
        Mpt7 = 0x7A,
        Mpt8 = 0x7A
    }
}
