namespace Wpf_Ijl
{
    // One 24-byte record of the .ijl index: where a frame lies in the .avi file and how long
    // it stays on screen
    public class SceneRec
    {
        // time is the frame's time stamp; only the pause is used for playing
        public SceneRec( int position, int size, double time, double pause )
        {
            Position = position;
            Size = size;
            Pause = pause;
        }

        // Offset of the jpg in the scene file
        public int Position { get; private set; }
        // Length of the jpg in bytes
        public int Size { get; private set; }
        // Pause until the next frame, as a fraction of a day
        public double Pause { get; private set; }
    }
}
