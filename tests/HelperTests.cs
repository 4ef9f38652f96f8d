/*
 * Checks the two helpers under threads and callbacks. MessageBoxHelper prompts are queued and
 * shown one at a time, in order. Each callback runs when its prompt is answered, and AskQuestion
 * passes true for ok and false for cancel. InvokeLocked runs a delegate under a named lock and
 * shuts out other threads. It can also take a timeout. When that runs out, the delegate is skipped
 * and a Func yields its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DrateDor.Helpers;
using Xunit;

namespace DrateDor.Tests
{
    public class HelperTests
    {
        [Fact]
        public void Prompts_show_one_at_a_time_in_order_and_questions_get_the_answer()
        {
            Screen.Start();
            var handled = new List<string>();
            MessageBoxHelper.ShowMessage("First", "1", () =>
            {
                handled.Add("first");
                // This prompt is queued from inside the first callback, so it goes behind Second
                // and Third, which were already waiting.
                MessageBoxHelper.ShowMessage("Fourth", "4", () => handled.Add("fourth"));
            });
            MessageBoxHelper.ShowMessage("Second", "2", () => handled.Add("second"));
            MessageBoxHelper.AskQuestion("Third", "3", ok => handled.Add("third " + ok));
            var answers = new[] { "ok", "ok", "cancel", "ok" };
            for (var shown = 1; shown <= answers.Length; shown++)
            {
                // Before the nth answer, exactly n bracketed lines are on screen. So each prompt
                // appears only after the one before it is answered, and earlier lines stay
                // printed.
                Assert.Equal(shown, Screen.Text.Split('\n').Count(line => line.StartsWith("[")));
                Phone.Do(answers[shown - 1]);
            }
            Assert.Equal("[First] 1 (ok)|[Second] 2 (ok)|[Third] 3 (ok/cancel)|[Fourth] 4 (ok)", string.Join("|", Screen.Text.Split('\n').Where(line => line.StartsWith("[")).Select(line => line.Trim())));
            // The third prompt was answered with cancel, so its callback got false.
            Assert.Equal(new[] { "first", "second", "third False", "fourth" }, handled);

            MessageBoxHelper.AskQuestion("Fifth", "5", ok => handled.Add("fifth " + ok));
            Phone.Do("ok");
            Assert.Equal("fifth True", handled.Last());
        }

        [Fact]
        public void Invoke_locked_keeps_threads_apart_and_a_timed_wait_gives_up_without_running_or_throwing()
        {
            var inside = 0;
            var overlapped = false;
            Action work = () =>
            {
                // The counter records how many threads are inside the work at once. If either
                // thread ever sees more than one, the lock failed to keep them apart.
                overlapped |= Interlocked.Increment(ref inside) > 1;
                Thread.Sleep(20);
                Interlocked.Decrement(ref inside);
            };
            var threads = Enumerable.Range(0, 2).Select(_ => new Thread(() =>
            {
                for (var i = 0; i < 5; i++)
                    work.InvokeLocked("DrateDor.Tests");
            })).ToList();
            threads.ForEach(thread => thread.Start());
            threads.ForEach(thread => thread.Join());
            Assert.False(overlapped);

            using var held = new ManualResetEventSlim();
            using var release = new ManualResetEventSlim();
            var holder = new Thread(() => ((Action)(() =>
            {
                held.Set();
                release.Wait();
            })).InvokeLocked("DrateDor.Tests"));
            holder.Start();
            // Once held is set, the holder thread owns the "DrateDor.Tests" lock until release is
            // set.
            held.Wait();
            ((Action)(() => overlapped = true)).InvokeLocked("DrateDor.Tests", 10);
            // The 10 ms wait runs out while the lock is held, so the function is not run and
            // default(int), 0, comes back.
            Assert.Equal(0, ((Func<int>)(() => 1)).InvokeLocked("DrateDor.Tests", 10));
            Assert.False(overlapped);
            // The holder must be released before Join, or Join would wait forever.
            release.Set();
            holder.Join();
        }
    }
}
