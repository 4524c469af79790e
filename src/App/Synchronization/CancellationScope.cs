/*
 * Tracks a tree of cancellable, completable work scopes, where a parent hands out children through
 * CreateChild and every scope in one tree locks on the root's single lock object. Cancel only sets
 * cancelled flags down the tree and never signals completion, so Wait returns only after Complete
 * is called on that same scope. Complete works once: it sets a manual-reset event that releases
 * every waiter and runs the Completed subscribers on a new foreground thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace App.Synchronization
{
    /// <summary>
    /// 可取消、可完成的任务范围
    /// </summary>
    internal partial class CancellationScope
    {
        /// <summary>
        /// 对象同步锁，子任务共用
        /// </summary>
        private Object m_SyncObj;
        /// <summary>
        /// 是否已取消
        /// </summary>
        private bool m_IsCancelled;
        /// <summary>
        /// 是否已取消
        /// </summary>
        public bool IsCancelled
        {
            get { return m_IsCancelled; }
        }
        /// <summary>
        /// 完成的同步信号量
        /// </summary>
        private ManualResetEvent m_CompletedEvent;
        /// <summary>
        /// 是否已完成
        /// </summary>
        private bool m_IsCompleted;
        /// <summary>
        /// 子任务列表
        /// </summary>
        private List<CancellationScope> m_SubTasks;
        /// <summary>
        /// 完成分发事件
        /// </summary>
        private Action<CancellationScope> m_CompletedHandler;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CancellationScope()
        {
            // Children overwrite this with their parent's lock object, so one monitor guards the
            // whole tree.
            m_SyncObj = new Object();
            // m_IsCompleted is still false here, so the event starts unsignalled and Wait blocks
            // until Complete.
            m_CompletedEvent = new ManualResetEvent(m_IsCompleted);
            m_SubTasks = new List<CancellationScope>();
        }
        /// <summary>
        /// 取消本任务及所有子任务
        /// </summary>
        public void Cancel()
        {
            Boolean bLock = false;
            try
            {
                // The ref flag records whether the lock was really taken, so the finally block
                // exits the monitor only if Enter succeeded.
                System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                {
                    m_IsCancelled = true;
                    for (int i = 0; i < m_SubTasks.Count; i++)
                    {
                        // Children hold this same lock object, so the recursive Cancel re-enters a
                        // monitor this thread already owns, which Monitor permits. Children are
                        // flagged as cancelled but are not completed.
                        m_SubTasks[i].Cancel();
                    }
                }
            }
            finally
            {
                if (bLock)
                    System.Threading.Monitor.Exit(m_SyncObj);
            }
        }
        /// <summary>
        /// 是否已完成
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                Boolean bLock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                    return m_IsCompleted;
                }
                finally
                {
                    if (bLock)
                        System.Threading.Monitor.Exit(m_SyncObj);
                }
            }
        }
        /// <summary>
        /// 标记完成并分发完成事件
        /// </summary>
        public void Complete()
        {
            Boolean bLock = false;
            try
            {
                System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                // This guard makes Complete idempotent: a second call neither sets the event again
                // nor runs the handlers a second time.
                if (!m_IsCompleted)
                {
                    m_IsCompleted = true;
                    m_CompletedEvent.Set();
                    // Subscribers run on a separate thread, so a handler that blocks or calls back
                    // into this scope does not stall the thread calling Complete.
                    DispatchCompleted();
                }
            }
            finally
            {
                if (bLock)
                    System.Threading.Monitor.Exit(m_SyncObj);
            }
        }
        /// <summary>
        /// Wait
        /// </summary>
        public void Wait()
        {
            // Waits with no limit, and only Complete releases it; Cancel alone leaves this
            // blocked.
            m_CompletedEvent.WaitOne();
        }
        /// <summary>
        /// Wait
        /// </summary>
        public bool Wait(int msTimeOut)
        {
            // Returns true if Complete happened within msTimeOut milliseconds and false on
            // timeout.
            return m_CompletedEvent.WaitOne(msTimeOut, false);
        }
        /// <summary>
        /// Wait
        /// </summary>
        public bool Wait(TimeSpan transTimeout)
        {
            return m_CompletedEvent.WaitOne(transTimeout, false);
        }
        /// <summary>
        /// 添加子任务
        /// </summary>
        public CancellationScope CreateChild()
        {
            Boolean bLock = false;
            try
            {
                System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                CancellationScope child = new CancellationScope();
                child.m_SyncObj = m_SyncObj;
                // A child created after the parent was cancelled starts out cancelled. A later
                // Cancel on the parent reaches the child through m_SubTasks.
                child.m_IsCancelled = m_IsCancelled;
                // Children are never removed from m_SubTasks here, so each Cancel walks every
                // child ever created.
                m_SubTasks.Add(child);
                return child;
            }
            finally
            {
                if (bLock)
                    System.Threading.Monitor.Exit(m_SyncObj);
            }
        }
        /// <summary>
        /// 任务完成事件
        /// </summary>
        public event Action<CancellationScope> Completed
        {
            add
            {
                // Handle races with the interlocked operation
                Action<CancellationScope> current = m_CompletedHandler;
                // Compare-and-swap loop: if another thread replaced m_CompletedHandler between the
                // read and the exchange, CompareExchange returns that newer list. The loop then
                // retries against it, so concurrent subscriptions are not lost.
                Action<CancellationScope> assumed;
                do
                {
                    assumed = current;
                    Action<CancellationScope> newValue = (Action<CancellationScope>)Delegate.Combine(assumed, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref m_CompletedHandler, newValue, assumed);
                } while (current != assumed);
            }
            remove
            {
                // Handle races with the interlocked operation
                Action<CancellationScope> current = m_CompletedHandler;
                Action<CancellationScope> assumed;
                do
                {
                    assumed = current;
                    // Delegate.Remove drops the last matching entry. Removing a handler that was
                    // never added leaves the list unchanged, and the loop exits on the first pass.
                    Action<CancellationScope> newValue = (Action<CancellationScope>)Delegate.Remove(assumed, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref m_CompletedHandler, newValue, assumed);
                } while (current != assumed);
            }
        }
        /// <summary>
        /// 分发完成事件
        /// </summary>
        private void OnCompleted()
        {
            // Copying the field to a local first means a concurrent unsubscribe that empties the
            // list after the null check cannot make the call below fail.
            Action<CancellationScope> handle = m_CompletedHandler;
            if (handle != null)
                handle(this);
        }
        /// <summary>
        /// 在新线程中分发完成事件
        /// </summary>
        private void DispatchCompleted()
        {
            Thread newThread = new Thread(new ThreadStart(this.OnCompleted));
            // A foreground thread keeps the process alive until the handlers return.
            newThread.IsBackground = false;
            newThread.Start();
        }
        /// <summary>
        /// 过滤掉还在工作的
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool RemovedIfNot(CancellationScope obj)
        {
            return obj.IsRunning;
        }
    }
}
