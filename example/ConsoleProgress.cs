namespace Box.FileSharing.Providers.V2.Example
{
    using System;

    /// <summary>
    /// Prints each new percentage of a transfer
    /// </summary>
    public class ConsoleProgress : IBoxProgress<int>
    {
        /// <summary>
        /// The last percentage printed
        /// </summary>
        private int last = -1;

        /// <summary>
        /// Prints the percentage when it changed
        /// </summary>
        /// <param name="value">The percentage</param>
        public void Report(int value)
        {
            if (value != last)
            {
                last = value;
                Console.WriteLine("    progress {0}%", value);
            }
        }
    }
}
