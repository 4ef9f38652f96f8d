using System;
using System.Threading;

namespace DrateDor.Helpers {
    public static class DelegateHelper {
        /// <summary>
        /// Queues the action on the UI dispatcher and returns at once, without waiting for it to
        /// run.
        /// </summary>
        public static void InvokeInGUIThread (this Action action) {
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke (action);
        }

        public static void InvokeInGUIThread<T> (this Action<T> action, T argument) {
            InvokeInGUIThread (() => action (argument));
        }

        public static void InvokeLocked (this Action action, string lockName) {
            // A named mutex, so callers passing the same lockName share one lock.
            Mutex mutex = new Mutex (false, lockName);

            try {
                mutex.WaitOne ();

                action ();
            }
            finally {
                mutex.ReleaseMutex ();
            }
        }

        public static void InvokeLocked (this Action action, string lockName, int wait) {
            Mutex mutex = new Mutex (false, lockName);

            bool acquired = false;

            try {
                // The action runs after the timeout even without the lock; only a lock that was
                // acquired is released.
                acquired = mutex.WaitOne (wait);

                action ();
            }
            finally {
                if (acquired) {
                    mutex.ReleaseMutex ();
                }
            }
        }

        public static T InvokeLocked<T> (this Func<T> func, string lockName) {
            Mutex mutex = new Mutex (false, lockName);

            try {
                mutex.WaitOne ();

                return func ();
            }
            finally {
                mutex.ReleaseMutex ();
            }
        }

        public static T InvokeLocked<T> (this Func<T> func, string lockName, int wait) {
            Mutex mutex = new Mutex (false, lockName);

            bool acquired = false;

            try {
                // As in the Action overload, the func runs whether or not the wait succeeded.
                acquired = mutex.WaitOne (wait);

                return func ();
            }
            finally {
                if (acquired) {
                    mutex.ReleaseMutex ();
                }
            }
        }
    }
}
