namespace Ixdalin.Cctv.VideoApi.Utility
{
    using System;

    /// <summary>Makes an object of the asked type from its data.</summary>
    public interface IGenericFactory
    {
        TResult DoMake<TResult, TData>(TData data);
    }

    /// <summary>Event data carrying one object.</summary>
    public class SingleTypedObjectEventArgs<T> : EventArgs
    {
        public SingleTypedObjectEventArgs(T stub)
        {
            Stub = stub;
        }

        public T Stub { get; }
    }
}
