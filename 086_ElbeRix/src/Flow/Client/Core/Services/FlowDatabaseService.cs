  /*
   * Runs database work against a SQLite connection to "flow.sql" one callback at a time. Every Run
   * overload queues its callback on a task factory whose scheduler allows one worker. It opens a
   * fresh connection for the callback, then commits and disposes it when the callback returns or
   * throws. The scheduler keeps a FIFO list of tasks and a count of thread-pool work items
   * draining it. With a limit of one, a single pool item takes tasks off the list in order until
   * the list is empty. The returned Task completes, with the callback's result, after the commit.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using Cirrious.MvvmCross.Community.Plugins.Sqlite;
  using ElbeRix.Flow.Client.Core.Services.Interfaces;

  namespace ElbeRix.Flow.Client.Core.Services
  {
    public class FlowDatabaseService : IFlowDatabaseService
    {
      private readonly ISQLiteConnectionFactory connectionFactory;

      // Use a dedicated task factory theat executes on only one thread at a time
      readonly TaskFactory taskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));


      public FlowDatabaseService(
        ISQLiteConnectionFactory connectionFactory)
      {
        this.connectionFactory = connectionFactory;
      }

      long totalRunCount = 0;
      List<string> callers = new List<string>();

      /// <summary>
      /// Each Run call gets its own connection from the factory; no connection is cached or shared
      /// between callbacks.
      /// </summary>
      private ISQLiteConnection CreateConnection()
      {
        return connectionFactory.Create("flow.sql");     
      }

      private void WriteCallerReport()
      {
        foreach (var x in callers.Distinct())
        {
        }
      }

      public Task Run(Action<ISQLiteConnection> func)
      {
        return taskFactory.StartNew(() =>
          {
            using (var connection = CreateConnection())
            {
              try
              {
                func(connection);
              }
              finally
              {
                // Commit sits in finally, so anything the callback wrote before throwing is
                // committed too; the exception still reaches the returned task after the
                // connection is disposed.
                connection.Commit();
                totalRunCount++;
              }
            }
          });
      }

      public Task Run(Func<ISQLiteConnection, Task> func)
      {
        // StartNew with an async lambda yields a Task<Task>, and Unwrap makes the returned task
        // finish when the callback's task does, not at its first await. Only the part before each
        // await holds the single worker: awaits resume through this scheduler's queue, so other
        // queued callbacks can run while this one is awaiting.
        return taskFactory.StartNew(async () =>
          {
            using (var connection = CreateConnection())
            {
              try
              {
                await func(connection);
              }
              finally
              {
                connection.Commit();
                totalRunCount++;
              }
            }
          }).Unwrap();
      }

      public Task<T> Run<T>(Func<ISQLiteConnection, T> func)
      {
        return taskFactory.StartNew(() =>
          {
            using (var connection = CreateConnection())
            {
              try
              {
                return func(connection);
              }
              finally
              {
                connection.Commit();
                totalRunCount++;
              }
            }
          });
      }

      public Task<T> Run<T>(Func<ISQLiteConnection, Task<T>> func)
      {
        // Works like the Func<Task> overload, except that the awaited value passes through Unwrap
        // as the result.
        return taskFactory.StartNew(async () =>
          {
            using (var connection = CreateConnection())
            {
              try
              {
                return await func(connection);
              }
              finally
              {
                connection.Commit();
                totalRunCount++;
              }
            }
          }).Unwrap();
      }
    }

    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
      /// <summary>
      /// Marks pool threads that are currently draining this scheduler's list, so
      /// TryExecuteTaskInline can restrict inlining to them.
      /// </summary>
      [ThreadStatic]
      private static bool _currentThreadIsProcessingItems;

      private readonly LinkedList<Task> tasks = new LinkedList<Task>();
      private readonly int maxDegreeOfParallelism;
      /// <summary>
      /// Counts the pool work items queued or draining the list. It stays within
      /// maxDegreeOfParallelism because it is raised only under the lock while below the limit, and
      /// lowered only when a worker finds the list empty and exits.
      /// </summary>
      private int delegatesQueuedOrRunning = 0;

      public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
      {
        if (maxDegreeOfParallelism < 1)
          throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
        this.maxDegreeOfParallelism = maxDegreeOfParallelism;
      }

      protected sealed override void QueueTask(Task task)
      {
        lock (tasks)
        {
          tasks.AddLast(task);
          // A new worker starts only when fewer than the limit are active; otherwise a running
          // worker reaches this task in FIFO order.
          if (delegatesQueuedOrRunning < maxDegreeOfParallelism)
          {
            delegatesQueuedOrRunning++;
            NotifyThreadPoolOfPendingWork();
          }
        }
      }

      private void NotifyThreadPoolOfPendingWork()
      {
        ThreadPool.UnsafeQueueUserWorkItem(_ =>
          {
            _currentThreadIsProcessingItems = true;
            try
            {
              while (true)
              {
                Task item;
                lock (tasks)
                {
                  // The emptiness check and the decrement happen under one lock. A task queued
                  // concurrently is therefore either taken by this worker or sees the lowered
                  // count and starts a new worker, so no task is left without one.
                  if (tasks.Count == 0)
                  {
                    delegatesQueuedOrRunning--;
                    break;
                  }
                  item = tasks.First.Value;
                  tasks.RemoveFirst();
                }
                base.TryExecuteTask(item);
              }
            }
            finally { _currentThreadIsProcessingItems = false; }
          }, null);
      }

      protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
      {
        // Inlining happens only on a thread already running this scheduler's items, so it never
        // adds a worker beyond the limit. A previously queued task is inlined only if it can still
        // be removed from the list, so it cannot run twice.
        if (!_currentThreadIsProcessingItems) return false;
        if (taskWasPreviouslyQueued)
          return TryDequeue(task) ? base.TryExecuteTask(task) : false;
        else
          return base.TryExecuteTask(task);
      }

      protected sealed override bool TryDequeue(Task task)
      {
        lock (tasks) return tasks.Remove(task);
      }

      public sealed override int MaximumConcurrencyLevel
      {
        get { return maxDegreeOfParallelism; }
      }

      protected sealed override IEnumerable<Task> GetScheduledTasks()
      {
        bool lockTaken = false;
        try
        {
          // TryEnter does not wait; if another thread holds the list's lock, NotSupportedException
          // is thrown, which the TaskScheduler contract permits for this method.
          Monitor.TryEnter(tasks, ref lockTaken);
          if (lockTaken) return tasks;
          else throw new NotSupportedException();
        }
        finally
        {
          if (lockTaken) Monitor.Exit(tasks);
        }
      }
    }
  }
