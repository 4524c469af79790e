/*
 * Provides a pause gate for worker threads. While IsOpen is true the internal manual-reset event
 * is reset and Wait blocks; setting IsOpen to false sets the event and releases all blocked
 * waiters at once. The flag and the event change together under one lock, so IsOpen always matches
 * the event's state. The gate starts closed, so waiters pass straight through until it is opened.
 */
using System;
using System.Threading;


namespace App.Synchronization
{
    /// <summary>
    /// 可开关的线程等待闸门，开启时阻塞等待者
    /// </summary>
    internal class Gate
    {
        /// <summary>
        /// 对象同步锁
        /// </summary>
        private object m_SyncObj;
        /// <summary>
        /// 暂停等待者的事件
        /// </summary>
        private ManualResetEvent m_PauseEvent;
        /// <summary>
        /// 构造函数，初始化数据
        /// </summary>
        public Gate()
        {
            m_SyncObj = new Object();
            // m_IsOpen is still false here, so the event starts signalled and Wait does not block.
            m_PauseEvent = new ManualResetEvent(!m_IsOpen);
        }
        /// <summary>
        /// 记录是否开启同步变量
        /// </summary>
        bool m_IsOpen;
        /// <summary>
        /// 设置或者得到开启状态
        /// </summary>
        public bool IsOpen
        {
            get
            { 
                Boolean bLock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                    return m_IsOpen;
                }
                finally
                {
                    if (bLock)
                        System.Threading.Monitor.Exit(m_SyncObj);
                }
            }   
            set
            {
                Boolean bLock = false;
                try
                {
                    System.Threading.Monitor.Enter(m_SyncObj, ref bLock);
                    m_IsOpen = value;
                    // The mapping is inverted: open resets the event to block waiters, and closed
                    // sets it to release them.
                    if (m_IsOpen)
                        m_PauseEvent.Reset();
                    else
                        m_PauseEvent.Set();
                }
                finally
                {
                    if (bLock)
                        System.Threading.Monitor.Exit(m_SyncObj);
                }    
            }  
        }

        /// <summary>
        /// Wait
        /// </summary>
        public void Wait()
        {
            m_PauseEvent.WaitOne();
        }
        /// <summary>
        /// Wait
        /// </summary>
        public bool Wait(int msTimeOut)
        {
            // Returns true if the gate is closed or closes within msTimeOut milliseconds, and
            // false on timeout.
            return m_PauseEvent.WaitOne(msTimeOut, false);
        }
        /// <summary>
        /// Wait
        /// </summary>
        public bool Wait(TimeSpan transTimeout)
        {
            return m_PauseEvent.WaitOne(transTimeout, false);
        }
        /// <summary>
        /// 如果闸门开启则等待
        /// </summary>
        public void WaitIfOpen()
        {
            // The check and the wait are not one atomic step. If the gate closes in between, the
            // event is already set and Wait returns at once.
            if (IsOpen)
                Wait();
        }
        /// <summary>
        /// 如果闸门开启则等待
        /// </summary>
        public bool WaitIfOpen(int msTimeOut)
        {
            if (IsOpen)
                return Wait(msTimeOut);
            // A closed gate also yields false, the same as a timeout, so the return value alone
            // does not tell a caller which case happened.
            return false;
        }
        /// <summary>
        /// 如果闸门开启则等待
        /// </summary>
        public bool WaitIfOpen(TimeSpan transTimeout)
        {
            if (IsOpen)
                return Wait(transTimeout);
            return false;
        }
    }
}
