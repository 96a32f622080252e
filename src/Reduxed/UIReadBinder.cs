using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace vera_queen.Reduxed
{
    /// <summary>
    /// This class to isolates store subscriptions from the UI components. It provides Arm() and Disarm() methods
    /// so the lifecycle of UI components can be tied to data subscriptions.
    /// </summary>
    public class UIReadBinder
    {
        /// <summary>
        /// Actions run in the order they were added, on both Arm and Disarm.
        /// </summary>
        private readonly IList<Action> actions = new List<Action>();
        private readonly bool trackOutOfOrder;
        private int count;

        /// <summary>
        /// trackOutOfOrder only controls whether Arm records the number of registered actions in
        /// count.
        /// </summary>
        public UIReadBinder(bool trackOutOfOrder)
        {
            this.trackOutOfOrder = trackOutOfOrder;
        }

        public void Add(Action action) => actions.Add(action);

        /// <summary>
        /// Adds one action that subscribes apply to source when not subscribed, and disposes the
        /// subscription when subscribed.
        /// </summary>
        public UIReadBinder Bind<T>(IObservable<T> source, Action<T> apply)
        {
            IDisposable subscription = null;
            Add(() =>
            {
                if (subscription == null)
                {
                    subscription = source.Subscribe(apply);
                }
                else
                {
                    subscription.Dispose();
                    subscription = null;
                }
            });
            return this;
        }

        public UIReadBinder BindEnabled(UIElement element, IObservable<bool> source) =>
            Bind(source, enabled => element.IsEnabled = enabled);

        public UIReadBinder BindEnabled(UIElement[] elements, IObservable<bool> source) =>
            Bind(source, enabled => Array.ForEach(elements, element => element.IsEnabled = enabled));

        public UIReadBinder BindVisibility(UIElement element, IObservable<Visibility> source) =>
            Bind(source, visibility => element.Visibility = visibility);

        public UIReadBinder BindText(TextBlock text, IObservable<string> source) =>
            Bind(source, value => text.Text = value);

        public void Arm()
        {
            if (trackOutOfOrder)
            {
                count = actions.Count;
            }

            foreach (var action in actions)
            {
                action();
            }
        }

        public void Disarm()
        {
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
