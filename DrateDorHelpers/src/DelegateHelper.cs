/*
 * Extension methods that run a delegate on the UI dispatcher or under a named system mutex. The
 * dispatcher helpers queue work and return at once, so any result arrives later through the
 * delegate itself. The lock helpers open a mutex by name, which lets separate processes share one
 * lock, and release it in finally only when it is owned. The timed overloads skip the delegate
 * when the wait expires.
 */
using System;
using System.Threading;

namespace DrateDor.Helpers {
    public static class DelegateHelper {
        public static void InvokeInGUIThread (this Action action) {
            // BeginInvoke only queues the action, so the caller returns before it runs on the UI
            // thread.
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke (action);
        }

        public static void InvokeInGUIThread<T> (this Action<T> action, T argument) {
            // The argument is captured in a closure so the dispatcher gets a parameterless action.
            InvokeInGUIThread (() => action (argument));
        }

        /// <summary>
        /// Blocks without limit until the named mutex is free; initiallyOwned false means it is
        /// owned only after WaitOne succeeds.
        /// </summary>
        public static void InvokeLocked (this Action action, string lockName) {
            using Mutex mutex = new Mutex (false, lockName);

            try {
                mutex.WaitOne ();

                action ();
            }
            finally {
                mutex.ReleaseMutex ();
            }
        }

        /// <summary>
        /// wait is a timeout in milliseconds passed straight to WaitOne.
        /// </summary>
        public static void InvokeLocked (this Action action, string lockName, int wait) {
            using Mutex mutex = new Mutex (false, lockName);

            bool acquired = false;

            try {
                // After the timeout the action is not run without the lock; only a lock that was
                // acquired is released.
                acquired = mutex.WaitOne (wait);

                if (acquired) {
                    action ();
                }
            }
            finally {
                if (acquired) {
                    mutex.ReleaseMutex ();
                }
            }
        }

        /// <summary>
        /// Same as the blocking Action overload, but returns the function's result once the mutex
        /// has been released.
        /// </summary>
        public static T InvokeLocked<T> (this Func<T> func, string lockName) {
            using Mutex mutex = new Mutex (false, lockName);

            try {
                mutex.WaitOne ();

                return func ();
            }
            finally {
                mutex.ReleaseMutex ();
            }
        }

        public static T InvokeLocked<T> (this Func<T> func, string lockName, int wait) {
            using Mutex mutex = new Mutex (false, lockName);

            bool acquired = false;

            try {
                // As in the Action overload, the func runs only with the lock; else default(T).
                acquired = mutex.WaitOne (wait);

                return acquired ? func () : default (T);
            }
            finally {
                if (acquired) {
                    mutex.ReleaseMutex ();
                }
            }
        }
    }
}
