using Hart.Frames;
using Xunit;

namespace Hart.Tests
{
    public class FramesTests
    {
    }
}
