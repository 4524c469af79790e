/*
 * Tests CancellationScope's spread of cancellation to its children, its Complete, Wait and
 * Completed behaviour, and Gate's two kinds of wait. The assembly attribute runs every test class
 * in the assembly one at a time.
 */
using System.Threading;
using App.Synchronization;
using Xunit;

// The tests share the process environment, Mono's registry and the library's static caches.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    public class CancellationScopeTests
    {
        [Fact]
        public void CancelReachesEveryChildAndLaterChildrenStartCancelled()
        {
            var root = new CancellationScope();
            var child = root.CreateChild();
            var grandchild = child.CreateChild();

            root.Cancel();

            Assert.True(child.IsCancelled);
            Assert.True(grandchild.IsCancelled);
            // A child created after Cancel starts cancelled, while a child of an untouched scope
            // does not.
            Assert.True(root.CreateChild().IsCancelled);
            Assert.False(new CancellationScope().CreateChild().IsCancelled);
        }

        [Fact]
        public void WaitHoldsUntilCompleteAndCompletedIsRaisedOnceOnItsOwnThread()
        {
            var scope = new CancellationScope();
            int raised = 0;
            int handlerThread = 0;
            var handled = new ManualResetEvent(false);
            scope.Completed += s =>
            {
                Interlocked.Increment(ref raised);
                handlerThread = Thread.CurrentThread.ManagedThreadId;
                handled.Set();
            };

            // A timed Wait returns false while the scope is not completed.
            Assert.False(scope.Wait(100));
            Assert.True(scope.IsRunning);

            scope.Complete();
            // The second Complete must not raise Completed again.
            scope.Complete();
            scope.Wait();

            Assert.True(handled.WaitOne(5000));
            // The pause gives a second raise time to arrive before the count is checked.
            Thread.Sleep(200);
            Assert.Equal(1, raised);
            // The handler must run on a thread other than the one that called Complete.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, handlerThread);
            Assert.False(scope.IsRunning);
            Assert.True(scope.Wait(0));
        }
    }

    public class GateTests
    {
        [Fact]
        public void NewGateLetsWaitThrough()
        {
            // Wait(0) returns true at once on a new gate.
            Assert.True(new Gate().Wait(0));
        }

        [Fact]
        public void OpenGateHoldsWaitIfOpenUntilClosed()
        {
            var gate = new Gate();
            gate.IsOpen = true;
            var waiter = new Thread(() => gate.WaitIfOpen());
            waiter.Start();

            // While the gate is open, WaitIfOpen holds the thread, so Join times out after 200 ms.
            // Closing the gate releases it.
            Assert.False(waiter.Join(200));
            gate.IsOpen = false;
            Assert.True(waiter.Join(5000));
        }

        [Fact]
        public void WaitIfOpenOnClosedGateReturnsFalseAtOnce()
        {
            var gate = new Gate();
            gate.IsOpen = true;
            gate.IsOpen = false;

            // On a closed gate, WaitIfOpen returns false without waiting out its 5000 ms.
            Assert.False(gate.WaitIfOpen(5000));
        }
    }
}
