using System.Windows;

namespace torlaNia
{
    public partial class lwArrowButton
    {
        // Stands for a string that the code hides.
        internal static string Ⴈ(int keyA, long keyB, int keyC) => string.Empty;

        /// <summary>
        /// The state of the joystick's arrow: its offset and the timer that repeats the move.
        /// </summary>
        public class dependencies
        {
            public double X { get; set; }
            public double Y { get; set; }
            public System.Timers.Timer updateTimer { get; set; }
            public Point Startpoint { get; set; }
        }

        /// <summary>
        /// Holds the name and the recording of a camera.
        /// </summary>
        public class __ButtonIndex
        {
            public string _name { get; set; }
            public go1984Mobile.Recording __recording { get; set; }
        }
    }
}
