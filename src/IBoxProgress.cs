namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// Receives the progress of a transfer
    /// </summary>
    /// <typeparam name="T">The type of the progress value</typeparam>
    public interface IBoxProgress<T>
    {
        /// <summary>
        /// Reports the progress
        /// </summary>
        /// <param name="value">The progress value</param>
        void Report(T value);
    }
}
