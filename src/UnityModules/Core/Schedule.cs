namespace UnityModules.Core
{
    /// <summary>
    /// Says whether something done a number of times may be done again.
    /// </summary>
    public class Schedule
    {
        private int ActivationLimit;

        private Schedule(int _ActivationLimit)
        {
            ActivationLimit = _ActivationLimit;
        }

        /// <summary>
        /// Allows one time only: Check(0) is true, Check(1) is false.
        /// </summary>
        public static Schedule AnyTimeOnce()
        {
            return new Schedule(1);
        }

        public bool Check(int timesDone)
        {
            return timesDone < ActivationLimit;
        }
    }
}
