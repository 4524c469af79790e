namespace App.Synchronization
{
    internal partial class CancellationScope
    {
        /// <summary>
        /// True while the scope is not completed.
        /// </summary>
        public bool IsRuning
        {
            get { return !IsCompleted; }
        }
    }
}
