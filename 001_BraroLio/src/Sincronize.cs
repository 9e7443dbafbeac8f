/*
 * Holds a process-wide "in execution" flag: initExec sets it, endExec clears it and inExec reads
 * it. Each of the three takes and releases a semaphore around its access, and the semaphore is
 * created on first use.
 */
using System;
using System.Threading;

namespace BraroLio
{
    public class Sincronize
    {
        /// <summary>
        /// With one slot, only one of initExec, inExec and endExec touches TRUE_ at a time. Their
        /// finally blocks release the slot even if the body throws.
        /// </summary>
        static Semaphore MySemaphore;
        static Boolean TRUE_;

        public static void initExec()
        {
            try
            {
                if (MySemaphore == null)
                    MySemaphore = new Semaphore(1, 1);
                MySemaphore.WaitOne();
                TRUE_ = true;
            }
            finally
            {
                if (MySemaphore != null) { MySemaphore.Release(); }
            }

        }

        public static Boolean inExec()
        {
            try
            {
                if (MySemaphore == null)
                    MySemaphore = new Semaphore(1, 1);
                MySemaphore.WaitOne();
                return TRUE_;
            }
            finally
            {
                if (MySemaphore != null) { MySemaphore.Release(); }

            }

        }

        public static void endExec()
        {
            try
            {
                if (MySemaphore == null)
                    MySemaphore = new Semaphore(1, 1);
                MySemaphore.WaitOne();
                TRUE_ = false;
            }
            finally
            {
                if (MySemaphore != null) { MySemaphore.Release(); }
            }

        }

        public static void Myrelease()
        {
            if (MySemaphore == null)
                MySemaphore.Release();
        }

    }
}
