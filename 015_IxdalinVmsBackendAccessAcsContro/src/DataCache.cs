/*
 * Memoizes asynchronously retrieved values per id and keeps at most maxCountData of them.
 * Concurrent requests for an id that is still loading share one in-flight task, so retrieveMethod
 * runs once per id until its result is cached or it faults. A continuation stores each completed
 * value, and a second continuation clears the in-flight entry. When the cache is full, the
 * earliest-added id is evicted.
 */
namespace Ixdalin.Vms.Backend.Access.AcsControlProxy.Imp
{
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  internal class DataCache<TId, TData>
  {
    private readonly IDictionary<TId, TData> data = new Dictionary<TId, TData>();
    private readonly IDictionary<TId, Task<TData>> tasksForData = new Dictionary<TId, Task<TData>>();

    private readonly object dataSynchronizer = new object();
    private readonly int maxCountData;
    
    // Used in Earliest-Added Removal Policy
    private readonly Queue<TId> removalQueue = new Queue<TId>();

    internal DataCache(int maxCountData)
    {
      this.maxCountData = maxCountData;
    }

    internal async Task<TData> GetDataAsync(TId id, Func<TId, Task<TData>> retrieveMethod)
    {
      Task<TData> originalTask;
      lock (this.dataSynchronizer)
      {
        TData dataForId;
        if (this.data.TryGetValue(id, out dataForId))
        {
          return dataForId;
        }

        if (!this.tasksForData.TryGetValue(id, out originalTask))
        {
          // The result is added to the cache inside the continuation, before callers see it. A
          // faulted retrieval rethrows through mainTask's awaiter, so nothing is cached and awaiting
          // callers get the fault.
          originalTask = retrieveMethod(id).ContinueWith(this.AddResultToDataProc, id);
          this.tasksForData.Add(id, originalTask);
          // Runs after the storing continuation, whether it succeeded or faulted, so a failed id
          // has no pending task left and the next call retries retrieveMethod.
          originalTask.ContinueWith(this.RemoveFinishedTaskProc, id);
        }
      }

      return await originalTask;
    }

    internal int CountCachedData
    {
      get { return this.data.Count; }
    }

    private TData AddResultToDataProc(Task<TData> mainTask, object idAsObj)
    {
      var id = (TId)idAsObj;
      var result = mainTask.GetAwaiter().GetResult();

      lock (this.dataSynchronizer)
      {
        // First-In, First-Out Removal Policy Algorithm
        while (this.data.Count >= this.maxCountData)
        {
          this.data.Remove(this.removalQueue.Dequeue());
        }

        this.data.Add(id, result);
        this.removalQueue.Enqueue(id);

        return result;
      }
    }

    private void RemoveFinishedTaskProc(Task<TData> mainTask, object idAsObj)
    {
      lock (this.dataSynchronizer)
      {
        this.tasksForData.Remove((TId)idAsObj);
      }
    }
  }
}
