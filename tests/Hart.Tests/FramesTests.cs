/*
 * Checks that HartFrame builds and parses. A frame's buffer must parse back to the same preambles,
 * address and data, and line noise before the preambles must not be counted. A corrupted checksum
 * must make TryParse fail. AsSecondaryMaster must return a separate frame, and ShortAddress must
 * keep poll addresses above 15 apart.
 */
using System.Linq;
using Hart.Frames;
using Xunit;

namespace Hart.Tests
{
    public class FramesTests
    {
        [Fact]
        public void ShortFrameBuildsAndParsesBack()
        {
            var frame = new HartFrame(5, HartFrame.MasterToSlaveShortFrame, new ShortAddress(3), 1, HartFrame.EmptyBuffer, new byte[] { 7, 8 });

            Assert.True(HartFrame.TryParse(frame.Buffer, out var parsed));
            Assert.Equal(5, parsed.Preambles);
            // In this master-to-slave frame, poll address 3 parses back as 0x83, with the top bit
            // set. Compare 0x81 for address 1 below, where AsSecondaryMaster gives 0x01.
            Assert.Equal(0x83, parsed.Address[0]);
            Assert.Equal(new byte[] { 7, 8 }, parsed.Data);
        }

        [Fact]
        public void SlaveReplyWithTwoPreamblesAndLongAddressParses()
        {
            var address = new LongAddress(188, 31, 0x123456);
            var reply = new HartFrame(2, HartFrame.SlaveToMasterLongFrame, address, 0, new byte[] { 0, 0x40 }, new byte[] { 254 });

            Assert.True(HartFrame.TryParse(reply.Buffer, out var parsed));
            Assert.Equal(2, parsed.Preambles);
            Assert.Equal(0x123456u, new LongAddress(parsed.Address).DeviceId);
            Assert.Equal(new byte[] { 0, 0x40 }, parsed.ResponseStatus);

            // Line noise before the preambles is not counted as preambles.
            Assert.True(HartFrame.TryParse(new byte[] { 0x00 }.Concat(reply.Buffer).ToArray(), out parsed));
            Assert.Equal(2, parsed.Preambles);
        }

        [Fact]
        public void CorruptedChecksumIsRejected()
        {
            var buffer = new HartFrame(5, HartFrame.MasterToSlaveShortFrame, new ShortAddress(0), 0, HartFrame.EmptyBuffer, HartFrame.EmptyBuffer).Buffer;
            // XOR with 0xFF flips all eight bits of the last byte, so that byte can no longer
            // match the value computed over the rest of the frame.
            buffer[buffer.Length - 1] ^= 0xFF;

            Assert.False(HartFrame.TryParse(buffer, out _));
        }

        [Fact]
        public void SecondaryMasterFrameLeavesTheSourceFrameAlone()
        {
            var frame = new HartFrame(5, HartFrame.MasterToSlaveShortFrame, new ShortAddress(1), 0, HartFrame.EmptyBuffer, HartFrame.EmptyBuffer);

            var secondary = frame.AsSecondaryMaster();

            Assert.Equal(0x01, secondary.Address[0]);
            // The source frame still holds 0x81, so AsSecondaryMaster built a new frame and did
            // not change this one.
            Assert.Equal(0x81, frame.Address[0]);
        }

        [Fact]
        public void PollAddressesAbove15StayDistinct()
        {
            // Masking with 0x3F keeps six bits, so 40 (binary 101000) survives intact. A four-bit
            // mask would give 8, and the Equals check rules that collision out.
            Assert.Equal(40, new ShortAddress(40)[0] & 0x3F);
            Assert.False(new ShortAddress(40).Equals(new ShortAddress(8)));
        }
    }
}
