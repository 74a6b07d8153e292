/*
 * Gives a task that can be completed again and again: each SetResult completes the current task
 * and arms a fresh one for later waiters.
 */
using System.Threading.Tasks;

namespace BoldReports.RDL.Data
{
    public class ResettableTaskCompletionSource<T>
    {
        private TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

        public Task<T> Task
        {
            get { return tcs.Task; }
        }

        public void SetResult(T result)
        {
            var completed = tcs;
            // Swapped before completing, so continuations that run inline and read Task already
            // get the new, pending task.
            tcs = new TaskCompletionSource<T>();
            completed.SetResult(result);
        }
    }
}
