using System;

namespace Transact.Utilities.AtomicGenerators
{
    /// <summary>
    /// Random positive numbers, safe to draw from several threads at once.
    /// </summary>
    public class AtomicRandNumGenerator
    {
        private readonly Random _Random = new Random();

        public int GetRandomNumber
        {
            get
            {
                lock (_Random)
                    return _Random.Next(1, int.MaxValue);
            }
        }
    }
}
