namespace App.Synchronization
{
    internal partial class CancellationScope
    {
        /// <summary>
        /// True while the scope is not completed.
        /// </summary>
        public bool IsRunning
        {
            get { return !IsCompleted; }
        }
    }
}
