// Stand-in for the synchronization context of the app's UI thread, as far as the console host
// needs it: it runs the work of a command and counts the async void methods that this work starts
// (the view models' event handlers and network dialogs, with the retries they run after a
// command's task has ended), so that the console waits for them before it reads the next line.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PelriFen.Host
{
    public class PageWorkContext : SynchronizationContext
    {
        private int _operations;

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
        }

        /// <summary>
        /// Runs the continuation on the thread pool with this context, so that what it starts is
        /// counted as well.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            ThreadPool.QueueUserWorkItem(_ => Run(d, state));
        }

        /// <summary>
        /// Runs the work in this context; its task ends with the work's.
        /// </summary>
        public Task RunAsync(Func<Task> work)
        {
            var started = new TaskCompletionSource<Task>();
            Post(_ => started.SetResult(work()), null);
            return started.Task.Unwrap();
        }

        /// <summary>
        /// Waits until every async void method started in this context has ended; a dialog that
        /// waits for its answer keeps its method running.
        /// </summary>
        public async Task WhenIdleAsync()
        {
            while (Volatile.Read(ref _operations) > 0)
                await Task.Delay(20);
        }

        private void Run(SendOrPostCallback d, object state)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                d(state);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
