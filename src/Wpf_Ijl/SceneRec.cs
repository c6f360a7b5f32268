// PLACEHOLDER (skeleton): the storage issue checks the record layout.
namespace Wpf_Ijl
{
    public class SceneRec
    {
        public SceneRec(int position, int size, double time, double pause)
        {
            Position = position;
            Size = size;
            Time = time;
            Pause = pause;
        }

        public int Position { get; private set; }
        public int Size { get; private set; }
        public double Time { get; private set; }
        public double Pause { get; private set; }
    }
}
