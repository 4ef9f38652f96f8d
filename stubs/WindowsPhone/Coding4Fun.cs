// Stand-in for Coding4Fun's Windows Phone toolkit (Coding4Fun.Phone.Controls): the MessagePrompt, which stays
// on screen until the user answers it.
using System;
using System.Collections.Generic;

namespace Coding4Fun.Phone.Controls
{
    public enum PopUpResult { Ok, Cancelled }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public TPopUpResult PopUpResult { get; internal set; }
    }

    public class MessagePrompt
    {
        /// <summary>The prompts on screen, the newest last.</summary>
        internal static readonly List<MessagePrompt> OnScreen = new List<MessagePrompt>();

        public string Title { get; set; }

        public string Message { get; set; }

        public bool IsCancelVisible { get; set; }

        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show()
        {
            OnScreen.Add(this);
            Console.WriteLine("[" + Title + "] " + Message + (IsCancelVisible ? " (ok/cancel)" : " (ok)"));
        }

        /// <summary>The user answers the prompt.</summary>
        internal void Hide(PopUpResult result)
        {
            OnScreen.Remove(this);
            Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult> { PopUpResult = result });
        }
    }
}
