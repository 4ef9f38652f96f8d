/*
 * Shows queued popup messages one at a time. ShowMessage and AskQuestion wrap their text and
 * callback in a message and enqueue it under a shared lock. They start DoShowMessages only when
 * nothing is on screen. DoShowMessages takes the next message and shows a prompt for it. From the
 * prompt's Completed event it runs the callback and calls itself again, so the queue drains in
 * order until it is empty and the flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Coding4Fun.Phone.Controls;

namespace DrateDor
{
    public static class MessageBoxHelper
    {
        /// <summary>
        /// Monitor locks are reentrant, so DoShowMessages can take this lock again while
        /// ShowMessage or AskQuestion still holds it.
        /// </summary>
        public static object @lock = new object();
        public static Queue<Message> messages = new Queue<Message>();
        /// <summary>
        /// True from the first shown message until DoShowMessages finds the queue empty.
        /// </summary>
        public static bool isShowingMessages = false;

        public class Message
        {
            public string Title { get; set; }
            public string Text { get; set; }
        }

        public class Information : Message
        {
            public Action Handler { get; set; }
        }

        public class Question : Message
        {
            public Action<bool> Handler { get; set; }
        }

        /// <summary>
        /// The handler is optional and runs after the prompt closes, not when this method returns.
        /// </summary>
        public static void ShowMessage(string title, string message, Action handler = null)
        {
            var msg = new Information
                            {
                                Title = title,
                                Text = message,
                                Handler = handler
                            };
            lock (@lock)
            {
                messages.Enqueue(msg);
                // While a prompt is showing, its Completed handler shows the next message.
                if (!isShowingMessages)
                    DoShowMessages();
            }
        }

        public static void AskQuestion(string title, string message, Action<bool> handler)
        {
            var msg = new Question
                        {
                            Title = title,
                            Text = message,
                            Handler = handler
                        };
            lock (@lock)
            {
                messages.Enqueue(msg);
                if (!isShowingMessages)
                    DoShowMessages();
            }
        }

        private static void DoShowMessages()
        {
            lock (@lock)
            {
                // An empty queue ends the chain, and clearing the flag lets the next enqueued
                // message start a new one.
                if (messages.Count == 0)
                {
                    isShowingMessages = false;

                    return;
                }

                isShowingMessages = true;
                var msg = messages.Dequeue();
                var prompt = new MessagePrompt();
                if (msg is Question)
                {
                    // Only questions get a cancel button.
                    prompt.IsCancelVisible = true;
                }
                prompt.Title = msg.Title;
                prompt.Message = msg.Text;
                // The flag stays set while the handler runs, so a message that the handler queues
                // waits its turn.
                prompt.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>((sender, e) =>
                {
                    if (msg is Information && (msg as Information).Handler != null)
                    {
                        (msg as Information).Handler();
                    }
                    if (msg is Question)
                    {
                        Question question = msg as Question;

                        if (question.Handler != null)
                        {
                            // Any result other than Ok, including cancel, passes false.
                            question.Handler(e.PopUpResult == PopUpResult.Ok);
                        }
                    }
                
                    DoShowMessages();
                });
                prompt.Show();
            }
        }
    }
}
