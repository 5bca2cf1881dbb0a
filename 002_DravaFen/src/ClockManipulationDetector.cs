/*
 * Declares a class whose only constructor takes nothing and does nothing.
 */
using System.Windows.Threading;

namespace DravaFen
{
    class ClockManipulationDetector 
    {
        public ClockManipulationDetector()
        {

        }
    }
}
