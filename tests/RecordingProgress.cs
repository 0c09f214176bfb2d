/*
 * Collects every percentage reported, in order, so a test can inspect the progress of an upload
 * after it finishes.
 */
namespace Box.FileSharing.Providers.V2.Tests
{
    using System.Collections.Generic;

    /// <summary>
    /// Keeps every reported percentage
    /// </summary>
    internal class RecordingProgress : IBoxProgress<int>
    {
        public List<int> Values { get; } = new List<int>();

        public void Report(int value)
        {
            // The lock serializes Report calls, so adds from different threads cannot interleave
            // inside the list.
            lock (Values)
            {
                Values.Add(value);
            }
        }
    }
}
