namespace Hart.Universal
{
    /// <summary>One point of a linearisation or user table.</summary>
    public struct Point
    {
        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }
}
