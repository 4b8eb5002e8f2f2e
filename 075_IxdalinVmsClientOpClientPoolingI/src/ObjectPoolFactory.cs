namespace Ixdalin.Vms.Client.OpClient.Pooling.Imp
{
    /// <summary>
    /// Represents an factory for ObjectPool objects.
    /// </summary>
    /// <typeparam name="T">The type of the object to pool</typeparam>
    internal class ObjectPoolFactory<T> : IObjectPoolFactory<T>
        where T : new()
    {
        private readonly int capacity;

        public ObjectPoolFactory(int capacity)
        {
            this.capacity = capacity;
        }

        /// <summary>
        /// Every call returns a separate pool with its own capacity limit; pools created here
        /// always use the default factory.
        /// </summary>
        IObjectPool<T> IObjectPoolFactory<T>.Create() => new ObjectPool<T>(capacity);
    }
}
